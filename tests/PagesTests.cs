using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ConfigInfoName;
using configCM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PagesTests
{
   //==================
   // A new install folder holding only the page's own folder (data or Data): under MONO_IOMAP a
   // second folder of the same name in another case would take the page's new files.
   static CConfigInfo newInstall(String pageFld)
   {
      String fld = Path.Combine(Path.GetTempPath(), "configCM-" + Guid.NewGuid().ToString("N")) + "/";
      Directory.CreateDirectory(fld + pageFld);
      return new CConfigInfo(fld);
   }
   //==================
   // Runs act while a timer answers each dialog that it opens with the dialog's default button;
   // returns the dialogs' captions.
   static List<String> answering(Action act)
   {
      List<String> seen = new List<String>();
      Timer timer = new Timer();
      timer.Interval = 200;
      timer.Tick += delegate
      {
         if(Application.OpenForms.Count > 0)
         {
            seen.Add(Application.OpenForms[0].Text);
            Application.OpenForms[0].AcceptButton.PerformClick();
         }
      };
      timer.Start();
      try
      {
         act();
      }
      finally
      {
         timer.Stop();
      }
      return seen;
   }
   //==================
   static String text(Control page, String name)
   {
      return page.Controls[name].Text;
   }
   //==================
   [Fact]
   public void ConnectionSavedIsShownOnNextStart()
   {
      CConfigInfo cfg = newInstall("data");
      GetConnectionInfo page = new GetConnectionInfo(ref cfg);
      bool saved = false;
      page.Controls["txtMachine"].Text = "HOSTA";
      page.Controls["txtServer"].Text = "SQLONE";
      page.Controls["txtDB"].Text = "CLAIMSDB";
      page.Controls["txtUser"].Text = "Admin";
      page.Controls["txtPass"].Text = "se,cr<et\\";
      Assert.Empty(answering(() => saved = page.processOK2()));
      Assert.True(saved);
      Assert.DoesNotContain("se,cr<et", File.ReadAllText(cfg.getInstallFld() + "data/ConnectionTable.ctl"));
      GetConnectionInfo again = null;
      Assert.Empty(answering(() => again = new GetConnectionInfo(ref cfg)));
      Assert.Equal(new[] { "HOSTA", "SQLONE", "CLAIMSDB", "Admin", "se,cr<et\\" },
                   new[] { text(again, "txtMachine"), text(again, "txtServer"), text(again, "txtDB"),
                           text(again, "txtUser"), text(again, "txtPass") });
   }
   //==================
   [Fact]
   public void BlankMachineWarnsAndWritesNothing()
   {
      CConfigInfo cfg = newInstall("data");
      GetConnectionInfo page = new GetConnectionInfo(ref cfg);
      bool saved = false;
      page.Controls["txtMachine"].Text = "  ";
      List<String> seen = answering(() => saved = page.processOK2());
      Assert.True(saved);
      Assert.Equal(new[] { "GetConnectionInfo Dialog: Severe Warning Connection Table not written" }, seen);
      Assert.False(File.Exists(cfg.getInstallFld() + "data/ConnectionTable.ctl"));
   }
   //==================
   // The reader takes the first block of the table, and warns when its password line is not the
   // cipher's.
   [Fact]
   public void TableIsReadFromItsFirstBlock()
   {
      CConfigInfo cfg = newInstall("data");
      String table = cfg.getInstallFld() + "data/ConnectionTable.ctl";
      GetConnectionInfo page = new GetConnectionInfo(ref cfg);
      page.Controls["txtMachine"].Text = "HOSTA";
      page.Controls["txtServer"].Text = "SQLONE";
      page.Controls["txtUser"].Text = "Admin";
      page.Controls["txtPass"].Text = "first";
      answering(() => page.processOK2());
      File.AppendAllText(table, "<START_CONNECTIONINFO_TBL>\nHOSTB\\SQLTWO\nOTHERDB\nOTHERUSER\nnot-a-password\n");
      GetConnectionInfo again = null;
      Assert.Empty(answering(() => again = new GetConnectionInfo(ref cfg)));
      Assert.Equal("HOSTA", text(again, "txtMachine"));
      Assert.Equal("first", text(again, "txtPass"));
      File.WriteAllText(table, "HOSTA\\SQLONE\nCLAIMSDB\nAdmin\nplain password\n");
      Assert.Equal(new[] { "GetConnectionInfo Dialog: Warning: Connection Table not read" },
                   answering(() => new GetConnectionInfo(ref cfg)));
   }
   //==================
   [Fact]
   public void ClaimsTabShowsSegmentFileOrDefault()
   {
      CConfigInfo cfg = newInstall("Data");
      SetClaimsData page = new SetClaimsData(ref cfg);
      Assert.Equal("c:\\claimsdata\\", text(page, "inputClaimsDataFld"));
      File.WriteAllLines(cfg.getInstallFld() + "Data/SegmentID.ctl", new[] { "<START_DFLT_BASE_DIR>",
         "d:\\work\\claimsdata", "<START_DFLT_WORKING_DIR>", "d:\\work\\claimsdata\\Smith" });
      page = new SetClaimsData(ref cfg);
      Assert.Equal("d:\\work\\claimsdata", text(page, "inputClaimsDataFld"));
      Assert.Equal("Smith", text(page, "inputDefaultPractice"));
   }
   //==================
   [Fact]
   public void BrowseButtonsFillTheirBoxes()
   {
      CConfigInfo cfg = newInstall("Data");
      SetClaimsData page = new SetClaimsData(ref cfg);
      String fld = cfg.getInstallFld() + "Data";
      page.Controls["inputClaimsDataFld"].Text = fld;
      answering(() => ((Button)page.Controls["claimsDataDirBrowse"]).PerformClick());
      Assert.Equal(fld + "\\claimsdata", text(page, "inputClaimsDataFld"));
      answering(() => ((Button)page.Controls["defaultPracticeBrowse"]).PerformClick());
      Assert.Equal("claimsdata", text(page, "inputDefaultPractice"));
   }
}
