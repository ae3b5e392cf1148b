using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using ConfigInfoName;
namespace configCM
{
   public partial class GetConnectionInfo : System.Windows.Forms.TabPage
   {
      private ConfigInfoName.CConfigInfo cmConfig;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.TextBox txtServer;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.TextBox txtUser;
      private System.Windows.Forms.Label label7;
      private System.Windows.Forms.Label label8;
      private System.Windows.Forms.TextBox txtPass;
      private System.Windows.Forms.Label label9;
      private System.Windows.Forms.TextBox txtMachine;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox txtDB;
      private System.Windows.Forms.Label labelDB;
      private System.ComponentModel.Container components = null;
      public GetConnectionInfo(ref ConfigInfoName.CConfigInfo cmConfigIn) 
      {   
         // cmConfig must be set before InitializeComponent(), because that method ends by calling
         // loadConnectionTable(), which reads the install folder from cmConfig.
         cmConfig = cmConfigIn;
         InitializeComponent();
      }
      //==================
      public bool processOK2()
      {
         StreamWriter file;
         String connectionDBTblFile;
         bool returnValue = true;
         // A blank or whitespace machine name skips writing entirely but still returns true. The
         // label describes a blank machine as the way to skip a connection reset.
         if(String.IsNullOrEmpty(txtMachine.Text.Trim()))
         {
            showAMessage("Connection information will not be saved" +
                         " because Machine name is blank", "Severe Warning Connection Table not written");
         }
         else
         {
            connectionDBTblFile = cmConfig.getInstallFld() + @"data\ConnectionTable.ctl";
            if(System.IO.File.Exists(connectionDBTblFile) == true)
            {
               try
               {
                  // If the delete fails, the result is already false, but the write below is still
                  // attempted. CreateText would overwrite the file anyway.
                  System.IO.File.Delete(connectionDBTblFile);
               }
               catch(System.Exception e)
               {
                  showAMessage("Existing Connection table could not be deleted ... " + 
                                          e.Message,
                                          "Severe ERROR Connection Table not written");

                  returnValue = false;
               }
            }
            try
            {
               file = System.IO.File.CreateText(connectionDBTblFile);
               // The layout written here is what loadConnectionTable expects: the start tag,
               // machine\server, database, user, encrypted password, then the end tag. The tag
               // lines begin with '<' and are skipped on read.
               file.WriteLine("<START_CONNECTIONINFO_TBL>");
               file.WriteLine(txtMachine.Text + @"\" + txtServer.Text);
               file.WriteLine(txtDB.Text);
               file.WriteLine(txtUser.Text);
               file.WriteLine(encrypt(txtPass.Text));
               file.WriteLine("<END_CONNECTIONINFO_TBL>");
               // If a write throws, Close is not reached and the writer stays open until it is
               // collected.
               file.Close();
            }
            catch(System.Exception e)
            {
               showAMessage("Connection information could not be saved ... " + 
                                       e.Message,
                                       "Severe ERROR Connection Table not written");
               returnValue = false;
            }
         }
         return returnValue;
      }
      //==================
      private String getNextTag(String sWord, String sSep)
      {
         String cElement;
         // This returns the text before the first separator, or the whole word if there is none.
         // For example, "abc,def" with "," gives "abc".
         if(sWord.IndexOf(sSep) == -1)
         {
            cElement = sWord;
         }
         else
         {
            cElement = sWord.Substring(0, sWord.IndexOf(sSep));
         }
         return cElement;
      }
      //==================
      bool loadConnectionTable()
      {
         Boolean rValue = true;
         String line; 
         bool foundMachine, foundDB, foundUser, foundPass;
         String connectionDBTblFile, fldSep, strSep, delimString;
         StreamReader file = null;
         connectionDBTblFile = cmConfig.getInstallFld() + @"data\ConnectionTable.ctl";
         if(File.Exists (connectionDBTblFile))
         {
            try
            {
               file = new StreamReader (connectionDBTblFile);
               fldSep = @"\"; 
               strSep = @"\\";  
               delimString = ","; 
               foundMachine = false; 
               foundDB = false; 
               foundUser = false; 
               foundPass = false;
               while((line = file.ReadLine()) != null)
               {
                  // Lines starting with '\\' or '<' are skipped, and so are blank lines before
                  // the first field. Each other line fills the next field, however short, so a
                  // blank database or user keeps its place.
                  if((line.Length > 0 || foundMachine == true) && !line.StartsWith(strSep) && !line.StartsWith("<"))
                  {
                     // The stages are tested from last to first so each line fills exactly one
                     // field. If the order were reversed, a flag set in one block would let the
                     // same line fall into the next block. The lines fill, in order,
                     // machine/server, database, user, then password. Once the password is read,
                     // later lines are left alone.
                     if(foundMachine == true && foundDB == true && foundUser == true && foundPass != true)
                     {
                        txtPass.Text = decrypt(getNextTag(line, delimString));
                        foundPass = true;
                     }  
                     if(foundMachine == true && foundDB == true && foundUser != true)
                     {
                        txtUser.Text = getNextTag(line, delimString);
                        foundUser = true;
                     } 
                     if(foundMachine == true && foundDB != true)
                     {
                        txtDB.Text = getNextTag(line, delimString);
                        foundDB = true;
                     }
                     if(foundMachine != true)
                     {
                        // On the first line, text before the first backslash is the machine and
                        // text after it, up to any comma, is the server. For example, HOST\SQL1
                        // gives HOST and SQL1. With no backslash, the whole line becomes the
                        // machine and the server box is left unchanged.
                        txtMachine.Text = getNextTag(line, fldSep);
                        if(line.IndexOf(fldSep) != -1 && line.Length > line.IndexOf(fldSep) + 1)
                        {
                           txtServer.Text = getNextTag(line.Substring(line.IndexOf(fldSep) + 1), delimString);
                        }
                        foundMachine = true;
                     }
                  }
               }
               // Close is skipped if a read throws. The error is only shown, and the fields read
               // so far keep their values.
               file.Close ();      
            }
            catch(System.Exception e)
            {
               showAMessage("Connection information could not be read ... " + 
                                       e.Message,

                            "Warning: Connection Table not read");

               rValue = false;
            }
         }
         // A missing file returns true and leaves the designer defaults, such as CMSQL for the
         // database.
         return rValue;
      }
      //==================
      private void showAMessage(String msg, String cap)
      {
         MessageBox.Show (msg, "GetConnectionInfo Dialog: " + cap, MessageBoxButtons.OK);
      }
      #region Component Designer generated code
      private void InitializeComponent()
      {
         label2 = new System.Windows.Forms.Label();
         txtServer = new System.Windows.Forms.TextBox();
         labelDB = new System.Windows.Forms.Label();
         txtDB = new System.Windows.Forms.TextBox();
         label3 = new System.Windows.Forms.Label();
         label4 = new System.Windows.Forms.Label();
         label5 = new System.Windows.Forms.Label();
         label6 = new System.Windows.Forms.Label();
         txtUser = new System.Windows.Forms.TextBox();
         label7 = new System.Windows.Forms.Label();
         label8 = new System.Windows.Forms.Label();
         txtPass = new System.Windows.Forms.TextBox();
         label9 = new System.Windows.Forms.Label();
         txtMachine = new System.Windows.Forms.TextBox();
         label1 = new System.Windows.Forms.Label();
         SuspendLayout();
         // label2
         label2.AutoSize = true;
         label2.Location = new System.Drawing.Point(58, 100);
         label2.Name = "label2";
         label2.Size = new System.Drawing.Size(69, 13);
         label2.TabIndex = 10;
         label2.Text = "Server Name";
         // txtServer
         txtServer.Location = new System.Drawing.Point(159, 100);
         txtServer.Name = "txtServer";
         txtServer.Size = new System.Drawing.Size(224, 20);
         txtServer.TabIndex = 2;
         // labelDB
         labelDB.AutoSize = true;
         labelDB.Location = new System.Drawing.Point(58, 157);
         labelDB.Name = "labelDB";
         labelDB.Size = new System.Drawing.Size(69, 13);
         labelDB.TabIndex = 10;
         labelDB.Text = "DB Name:";
         // txtDB
         txtDB.Location = new System.Drawing.Point(159, 157);
         txtDB.Name = "txtDB";
         txtDB.Size = new System.Drawing.Size(224, 20);
         txtDB.TabIndex = 3;
         txtDB.Text = "CMSQL";
         // label3
         label3.AutoSize = true;
         label3.Location = new System.Drawing.Point(58, 37);
         label3.Name = "label3";
         label3.Size = new System.Drawing.Size(82, 13);
         label3.TabIndex = 11;
         label3.Text = "Server Machine";
         // label4
         label4.AutoSize = true;
         label4.Location = new System.Drawing.Point(134, 69);
         label4.Name = "label4";
         label4.Size = new System.Drawing.Size(89, 13);
         label4.TabIndex = 4;
         label4.Text = "Ex: LOCALHOST or Leave Blank to Skip Connection Reset";
         // label5
         label5.AutoSize = true;
         label5.Location = new System.Drawing.Point(135, 129);
         label5.Name = "label5";
         label5.Size = new System.Drawing.Size(152, 13);
         label5.TabIndex = 6;
         label5.Text = "Ex: LYTEC_SQL or LYTECMD";
         // label6
         label6.AutoSize = true;
         label6.Location = new System.Drawing.Point(135, 224);
         label6.Name = "label6";
         label6.Size = new System.Drawing.Size(54, 13);
         label6.TabIndex = 8;
         label6.Text = "Ex: Admin";
         // txtUser
         txtUser.Location = new System.Drawing.Point(159, 186);
         txtUser.Name = "txtUser";
         txtUser.Size = new System.Drawing.Size(224, 20);
         txtUser.TabIndex = 4;
         // label7
         label7.AutoSize = true;
         label7.Location = new System.Drawing.Point(58, 189);
         label7.Name = "label7";
         label7.Size = new System.Drawing.Size(84, 13);
         label7.TabIndex = 7;
         label7.Text = "Login Username";
         // label8
         label8.AutoSize = true;
         label8.Location = new System.Drawing.Point(135, 284);
         label8.Name = "label8";
         label8.Size = new System.Drawing.Size(209, 13);
         label8.TabIndex = 11;
         label8.Text = "This password can be set in Lytec Settings";
         // txtPass
         txtPass.Location = new System.Drawing.Point(159, 246);
         txtPass.Name = "txtPass";
         txtPass.Size = new System.Drawing.Size(224, 20);
         txtPass.TabIndex = 5;
         // label9
         label9.AutoSize = true;
         label9.Location = new System.Drawing.Point(58, 249);
         label9.Name = "label9";
         label9.Size = new System.Drawing.Size(53, 13);
         label9.TabIndex = 9;
         label9.Text = "Password";
         // txtMachine
         txtMachine.Location = new System.Drawing.Point(155, 37);
         txtMachine.Name = "txtMachine";
         txtMachine.Size = new System.Drawing.Size(224, 20);
         txtMachine.TabIndex = 1;
         // label1
         label1.AutoSize = true;
         label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (System.Byte)(0));
         label1.Location = new System.Drawing.Point(133, 9);
         label1.Name = "label1";
         label1.Size = new System.Drawing.Size(246, 20);
         label1.TabIndex = 0;
         label1.Text = "Set Lytec Connection Information";
         // GetConnectionInfo
         ClientSize = new System.Drawing.Size(535, 367);
         Controls.Add(this.txtMachine);
         Controls.Add(this.label8);
         Controls.Add(this.txtPass);
         Controls.Add(this.label9);
         Controls.Add(this.label6);
         Controls.Add(this.txtUser);
         Controls.Add(this.label7);
         Controls.Add(this.label5);
         Controls.Add(this.label4);
         Controls.Add(this.label3);
         Controls.Add(this.txtServer);
         Controls.Add(this.labelDB);
         Controls.Add(this.txtDB);
         Controls.Add(this.label2);
         Controls.Add(this.label1);
         Name = "GetConnectionInfo";
         Text = "GetConnectionInfo";
         loadConnectionTable();
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion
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
      //==================
   }
}
