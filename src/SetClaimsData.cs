using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using ConfigInfoName;

namespace configCM
{
   //==================
   public class SetClaimsData : TabPage
   {
      private ConfigInfoName.CConfigInfo cmConfig;

      private FolderBrowserDialog fbd;

      bool foundSegmentID;

      string segmentFile;

      string installingSegmentFile;

      string newSegmentFile;

      string lastSegmentFile;

      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox inputClaimsDataFld;
      private System.Windows.Forms.Button claimsDataDirBrowse;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.TextBox inputDefaultPractice;
      private System.Windows.Forms.Button defaultPracticeBrowse;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Button OKButton;
      private System.Windows.Forms.Label label4;
      private System.ComponentModel.Container components = null;
      //==================
      public SetClaimsData(ref ConfigInfoName.CConfigInfo cmConfigIn)
      {   
         InitializeComponent();

         OKButton.Visible = false;
         cmConfig = cmConfigIn;

         // getInstallFld() is joined directly to the relative path, so it must already end with a
         // backslash.
         segmentFile = cmConfig.getInstallFld() + @"Data\SegmentID.ctl";
         newSegmentFile = cmConfig.getInstallFld() + @"Data\SegmentIDNew.ctl";
         lastSegmentFile = cmConfig.getInstallFld() + @"Data\SegmentIDLast.ctl";
         
         // This must run before the two text boxes are filled, because it stores the file's values
         // into cmConfig and the defaults below read them back from there.
         foundSegmentID = readSegmentID();
         
         // A blank stored folder falls back to c:\claimsdata\.
         inputClaimsDataFld.Text = setClaimsDataDirDefault();
         inputDefaultPractice.Text = setDefaultPracticeDirDefault();
         
         fbd = new FolderBrowserDialog();
         fbd.ShowNewFolderButton = true;
      }

      //==================
      private void showAMessage (string message, string caption)
      {
         MessageBox.Show (message, "SetClaimsData Dialog: " + caption, MessageBoxButtons.OK);
      }
      #region Component Designer generated code
      //==================
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.label1 = new System.Windows.Forms.Label();
         this.inputClaimsDataFld = new System.Windows.Forms.TextBox();
         this.claimsDataDirBrowse = new System.Windows.Forms.Button();
         this.label2 = new System.Windows.Forms.Label();
         this.inputDefaultPractice = new System.Windows.Forms.TextBox();
         this.defaultPracticeBrowse = new System.Windows.Forms.Button();
         this.label3 = new System.Windows.Forms.Label();
         this.OKButton = new System.Windows.Forms.Button();
         this.label4 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // label1
         this.label1.AutoSize = true;
         this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label1.Location = new System.Drawing.Point(12, 62);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(354, 16);
         this.label1.TabIndex = 12;
         this.label1.Text = "Select the folder to hold all your ClaimMaster files:";
         // inputClaimsDataFld
         this.inputClaimsDataFld.Location = new System.Drawing.Point(12, 85);
         this.inputClaimsDataFld.Name = "inputClaimsDataFld";
         this.inputClaimsDataFld.Size = new System.Drawing.Size(447, 20);
         this.inputClaimsDataFld.TabIndex = 13;
         // claimsDataDirBrowse
         this.claimsDataDirBrowse.Location = new System.Drawing.Point(465, 85);
         this.claimsDataDirBrowse.Name = "claimsDataDirBrowse";
         this.claimsDataDirBrowse.Size = new System.Drawing.Size(75, 23);
         this.claimsDataDirBrowse.TabIndex = 14;
         this.claimsDataDirBrowse.Text = "Browse";
         this.claimsDataDirBrowse.UseVisualStyleBackColor = true;
         this.claimsDataDirBrowse.Click += new System.EventHandler(this.processClaimsDataDirBrowse);
         // label2
         this.label2.AutoSize = true;
         this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label2.Location = new System.Drawing.Point(12, 147);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(201, 16);
         this.label2.TabIndex = 15;
         this.label2.Text = "Select your default practice:";
         // inputDefaultPractice
         this.inputDefaultPractice.Location = new System.Drawing.Point(12, 175);
         this.inputDefaultPractice.Name = "inputDefaultPractice";
         this.inputDefaultPractice.Size = new System.Drawing.Size(447, 20);
         this.inputDefaultPractice.TabIndex = 16;
         // defaultPracticeBrowse
         this.defaultPracticeBrowse.Location = new System.Drawing.Point(465, 175);
         this.defaultPracticeBrowse.Name = "defaultPracticeBrowse";
         this.defaultPracticeBrowse.Size = new System.Drawing.Size(75, 23);
         this.defaultPracticeBrowse.TabIndex = 17;
         this.defaultPracticeBrowse.Text = "Browse";
         this.defaultPracticeBrowse.UseVisualStyleBackColor = true;
         this.defaultPracticeBrowse.Click += new System.EventHandler(this.processDefaultPracticeBrowse);
         // label3
         this.label3.AutoSize = true;
         this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label3.Location = new System.Drawing.Point(70, 198);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(248, 16);
         this.label3.TabIndex = 18;
         this.label3.Text = "You can leave the default practice blank ";
         // OKButton
         this.OKButton.Location = new System.Drawing.Point(429, 262);
         this.OKButton.Name = "OKButton";
         this.OKButton.Size = new System.Drawing.Size(75, 23);
         this.OKButton.TabIndex = 19;
         this.OKButton.Text = "OK";
         this.OKButton.UseVisualStyleBackColor = true;
         this.OKButton.Click += new System.EventHandler(this.processOK);
         // label4
         this.label4.AutoSize = true;
         this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label4.Location = new System.Drawing.Point(12, 108);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(462, 16);
         this.label4.TabIndex = 20;
         this.label4.Text = "If ClaimMaster folder does not end with claimsdata, claimsdata will be added.";
         // SetClaimsData
         this.ClientSize = new System.Drawing.Size(554, 310);
         this.Controls.Add(this.label4);
         this.Controls.Add(this.OKButton);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.inputDefaultPractice);
         this.Controls.Add(this.defaultPracticeBrowse);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.inputClaimsDataFld);
         this.Controls.Add(this.claimsDataDirBrowse);
         this.Name = "SetClaimsData";
         this.Text = "Set your ClaimMaster Data folder defaults";
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
      //==================
      private void processClaimsDataDirBrowse(object sender, EventArgs e)
      {
         // The dialog opens at whatever is currently typed in the box.
         fbd.Description = "Select the folder to hold your ClaimMaster files";
         fbd.SelectedPath = inputClaimsDataFld.Text;
         DialogResult rValue = fbd.ShowDialog();
         if (rValue == DialogResult.OK)
         {
            inputClaimsDataFld.Text = fbd.SelectedPath;
            // The chosen folder is passed through addClaimsdataFld(), so picking D:\Work yields
            // D:\Work\claimsdata.
            inputClaimsDataFld.Text = addClaimsdataFld();
         }
      }
      //==================
      private void processDefaultPracticeBrowse(object sender, EventArgs e)
      {
         String pDirName = null;
         fbd.Description = "Select the folder name of your default practice";
         fbd.SelectedPath = inputClaimsDataFld.Text;
         // The dialog starts inside the current practice only when that subfolder exists under the
         // data folder. Otherwise it starts at the data folder itself.
         if( !string.IsNullOrEmpty(inputDefaultPractice.Text) && Directory.Exists(inputClaimsDataFld.Text + @"\" + inputDefaultPractice.Text))
         {
            fbd.SelectedPath = inputClaimsDataFld.Text + @"\" + inputDefaultPractice.Text;
         }
         DialogResult rValue = fbd.ShowDialog();
         if (rValue == DialogResult.OK)
         {
            pDirName = fbd.SelectedPath;
            // Only the last path segment is kept. For example, C:\claimsdata\Smith becomes Smith.
            // With no backslash, LastIndexOf gives -1, so the whole string is kept. A trailing
            // backslash yields an empty string.
            pDirName = pDirName.Substring(pDirName.LastIndexOf(@"\") + 1, pDirName.Length - pDirName.LastIndexOf(@"\") - 1);
            inputDefaultPractice.Text = pDirName;
         }
      }
      //==================
      private void processOK(object sender, EventArgs e)
      {
         processOK2();
      }
      //==================
      public bool processOK2()
      {
         String[] lines, tags, values;
         int i, t;
         tags = new String[] { "<START_DFLT_BASE_DIR>", "<START_DFLT_WORKING_DIR>" };
         values = new String[] { addClaimsdataFld(), null };
         values[1] = values[0] + @"\" + inputDefaultPractice.Text;
         lines = new String[0];
         try
         {
            if(File.Exists(segmentFile))
            {
               lines = File.ReadAllLines(segmentFile);
            }
            using(StreamWriter writer = File.CreateText(newSegmentFile))
            {
               // Every line is carried over, except that the value line after a tag takes the
               // tag's new value. A tag that the file lacks is added with its value.
               for(i = 0; i < lines.Length; i++)
               {
                  writer.WriteLine(lines[i]);
                  t = Array.IndexOf(tags, lines[i]);
                  if(t != -1)
                  {
                     writer.WriteLine(values[t]);
                     i++;
                  }
               }
               for(t = 0; t < tags.Length; t++)
               {
                  if(Array.IndexOf(lines, tags[t]) == -1)
                  {
                     writer.WriteLine(tags[t]);
                     writer.WriteLine(values[t]);
                  }
               }
            }
            if(File.Exists(segmentFile))
            {
               File.Replace(newSegmentFile, segmentFile, lastSegmentFile);
            }
            else
            {
               File.Move(newSegmentFile, segmentFile);
            }
         }
         catch(System.Exception e)
         {
            showAMessage("Claims data defaults could not be saved ... " + e.Message,
                         "Severe ERROR SegmentID.ctl not written");
            return false;
         }
         foundSegmentID = readSegmentID();
         return true;
      }
      //==================
      private String setClaimsDataDirDefault()
      {
         String cDirName;
         if( string.IsNullOrEmpty(cmConfig.getSegClaimsData()) == true)
         {
            cDirName = @"c:\claimsdata\";
         }
         else
         {
            cDirName = cmConfig.getSegClaimsData();
         }
         return cDirName;
      }
      //==================
      private String setDefaultPracticeDirDefault()
      {
         return cmConfig.getSegPractice();
      }
      //==================
      private String addClaimsdataFld()
      {
         String selectedClaimsData;
         // The match omits the first letter, so both Claimsdata and claimsdata count, anywhere in
         // the path. Otherwise the path is taken as is.
         if(inputClaimsDataFld.Text.Contains("laimsdata") == false)
         {
            selectedClaimsData = inputClaimsDataFld.Text + @"\claimsdata";
         }
         else
         {
            selectedClaimsData = inputClaimsDataFld.Text;
         }
         return selectedClaimsData;
      }
      //==================
      bool readSegmentID()
      {
         String line, pDirName;
         StreamReader reader = null;
         FileStream inputStream = null;
         // A missing file returns false and leaves cmConfig untouched. An existing file returns
         // true even when neither tag is found.
         if(File.Exists(segmentFile))
         {
            using(inputStream = new FileStream(segmentFile, FileMode.Open, FileAccess.Read))
            {
               using(reader = new StreamReader(inputStream))
               {
                  while((line = reader.ReadLine()) != null)
                  {
                     if(line == "<START_DFLT_BASE_DIR>")
                     {
                        // The value is the line right after its tag. A tag on the last line sets
                        // nothing.
                        line = reader.ReadLine();
                        if(line != null)
                        {
                           cmConfig.setSegClaimsData(line);
                        }
                     }
                     // This test sees the line just read as a value, so a value line that is
                     // itself the working-dir tag is also treated as a tag.
                     if(line == "<START_DFLT_WORKING_DIR>")
                     {
                        line = reader.ReadLine();
                        if(line != null)
                        {
                           pDirName = line;
                           // The same last-segment rule as the practice browse applies, so only
                           // the practice folder name is stored, not the full working path.
                           pDirName = pDirName.Substring(pDirName.LastIndexOf(@"\") + 1, pDirName.Length - pDirName.LastIndexOf(@"\") - 1);
                           cmConfig.setSegPractice(pDirName);
                        }
                     }
                  }
                  return true;
               }
            }
         }
         return false;
      }
      //==================
      protected override void Dispose( bool disposing )
      {
         if(disposing)
         {
            try
            {
            if( components != null )
            {  
                     components.Dispose();
                  }
            }
            finally
            {
               base.Dispose (true);                
            }
         }
         else
         {
         base.Dispose (disposing);
         }
      }
      
   }
   //==================
}
