/*
 * Drives the two configuration pages directly, without the main window, each test against its own
 * new install folder under the temp directory. The answering helper runs an action while a timer
 * clicks the default button of any dialog the action opens and collects the dialogs' captions, so
 * a test can assert both the page's result and exactly which dialogs appeared, with an empty list
 * meaning none. Parallel runs are turned off because Application.OpenForms is shared by the whole
 * process, so one test's timer could answer or record another test's dialog.
 */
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
   // A new install folder holding only pageFld (data or Data): under MONO_IOMAP a second folder
   // of the same name in another case would take the page's new files.
   static CConfigInfo newInstall(String pageFld)
   {
      // The "N" Guid format gives 32 hex digits with no dashes, so every test gets a fresh folder;
      // the trailing "/" is there because CConfigInfo expects a folder that ends in a separator.
      String fld = Path.Combine(Path.GetTempPath(), "configCM-" + Guid.NewGuid().ToString("N")) + "/";
      // With an empty pageFld this creates only the install folder itself, which is how the
      // first-save test gets an install with no Data folder.
      Directory.CreateDirectory(fld + pageFld);
      return new CConfigInfo(fld);
   }
   //==================
   // Runs act while a timer answers each dialog that it opens with the dialog's default button;
   // returns the dialogs' captions.
   static List<String> answering(Action act)
   {
      List<String> seen = new List<String>();
      // This is the Windows Forms timer, whose ticks arrive through the message loop, so they fire
      // while a modal dialog's own loop is running; an action that opens no dialog finishes before
      // any tick and leaves the list empty.
      Timer timer = new Timer();
      timer.Interval = 200;
      timer.Tick += delegate
      {
         // No main window is open in these tests, so the first open form is the dialog, and it
         // must have an AcceptButton for this to answer it.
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
         // Stopped in finally so a failing action cannot leave the timer answering dialogs in a
         // later test.
         timer.Stop();
      }
      return seen;
   }
   //==================
   static String text(Control page, String name)
   {
      // The collection is indexed by control Name; a wrong name gives null and the test fails with
      // a NullReferenceException.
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
      // The comma, '<' and backslash are characters the stored line must never hold, so this
      // checks that they survive the encrypted round trip.
      page.Controls["txtPass"].Text = "se,cr<et\\";
      Assert.Empty(answering(() => saved = page.processOK2()));
      Assert.True(saved);
      // The plain password must not appear anywhere in the saved table.
      Assert.DoesNotContain("se,cr<et", File.ReadAllText(cfg.getInstallFld() + "data/ConnectionTable.ctl"));
      GetConnectionInfo again = null;
      Assert.Empty(answering(() => again = new GetConnectionInfo(ref cfg)));
      Assert.Equal(new[] { "HOSTA", "SQLONE", "CLAIMSDB", "Admin", "se,cr<et\\" },
                   new[] { text(again, "txtMachine"), text(again, "txtServer"), text(again, "txtDB"),
                           text(again, "txtUser"), text(again, "txtPass") });
      // A short database name and a blank user keep their places.
      again.Controls["txtDB"].Text = "MYDB";
      again.Controls["txtUser"].Text = "";
      Assert.Empty(answering(() => again.processOK2()));
      Assert.Empty(answering(() => again = new GetConnectionInfo(ref cfg)));
      Assert.Equal(new[] { "MYDB", "", "se,cr<et\\" },
                   new[] { text(again, "txtDB"), text(again, "txtUser"), text(again, "txtPass") });
   }
   //==================
   [Fact]
   public void BlankMachineWarnsAndWritesNothing()
   {
      CConfigInfo cfg = newInstall("data");
      GetConnectionInfo page = new GetConnectionInfo(ref cfg);
      bool saved = false;
      page.Controls["txtMachine"].Text = "  ";
      // Blank spaces count as no machine: the save still reports success, so OK would close the
      // window, but one warning is shown and no table is written.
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
      // A second block is appended after the saved one; the asserts below show its values are
      // ignored.
      File.AppendAllText(table, "<START_CONNECTIONINFO_TBL>\nHOSTB\\SQLTWO\nOTHERDB\nOTHERUSER\nnot-a-password\n");
      GetConnectionInfo again = null;
      Assert.Empty(answering(() => again = new GetConnectionInfo(ref cfg)));
      Assert.Equal("HOSTA", text(again, "txtMachine"));
      Assert.Equal("first", text(again, "txtPass"));
      // A table whose password line is plain text rather than Base64 produces the read warning.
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
      // With no SegmentID.ctl the folder box shows this default.
      Assert.Equal("c:\\claimsdata\\", text(page, "inputClaimsDataFld"));
      File.WriteAllLines(cfg.getInstallFld() + "Data/SegmentID.ctl", new[] { "<START_DFLT_BASE_DIR>",
         "d:\\work\\claimsdata", "<START_DFLT_WORKING_DIR>", "d:\\work\\claimsdata\\Smith" });
      page = new SetClaimsData(ref cfg);
      Assert.Equal("d:\\work\\claimsdata", text(page, "inputClaimsDataFld"));
      // The practice is the last folder of the working-dir line, so "d:\work\claimsdata\Smith"
      // gives "Smith".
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
      // Answering the browse dialog with its default button leaves the typed folder with
      // "\claimsdata" added.
      Assert.Equal(fld + "\\claimsdata", text(page, "inputClaimsDataFld"));
      answering(() => ((Button)page.Controls["defaultPracticeBrowse"]).PerformClick());
      Assert.Equal("claimsdata", text(page, "inputDefaultPractice"));
   }
   //==================
   [Fact]
   public void ClaimsSavedAreShownOnNextStart()
   {
      CConfigInfo cfg = newInstall("Data");
      String[] old = { "<START_DFLT_BASE_DIR>", "d:\\work\\claimsdata", "kept line" };
      File.WriteAllLines(cfg.getInstallFld() + "Data/SegmentID.ctl", old);
      SetClaimsData page = new SetClaimsData(ref cfg);
      bool saved = false;
      page.Controls["inputClaimsDataFld"].Text = "e:\\office";
      page.Controls["inputDefaultPractice"].Text = "Jones";
      Assert.Empty(answering(() => saved = page.processOK2()));
      Assert.True(saved);
      // The base line gets "\claimsdata" added, lines without a marker are kept, and a working-dir
      // block is appended; the previous file is kept as SegmentIDLast.ctl.
      Assert.Equal(new[] { "<START_DFLT_BASE_DIR>", "e:\\office\\claimsdata", "kept line",
                           "<START_DFLT_WORKING_DIR>", "e:\\office\\claimsdata\\Jones" },
                   File.ReadAllLines(cfg.getInstallFld() + "Data/SegmentID.ctl"));
      Assert.Equal(old, File.ReadAllLines(cfg.getInstallFld() + "Data/SegmentIDLast.ctl"));
      // A fresh CConfigInfo ensures the values come back from the file, not from the old object.
      CConfigInfo next = new CConfigInfo(cfg.getInstallFld());
      page = new SetClaimsData(ref next);
      Assert.Equal("e:\\office\\claimsdata", text(page, "inputClaimsDataFld"));
      Assert.Equal("Jones", text(page, "inputDefaultPractice"));
   }
   //==================
   // The first save: it fails with the reason while there is no Data folder, then writes a new
   // SegmentID.ctl, a blank practice included.
   [Fact]
   public void FirstClaimsSaveNeedsDataFolder()
   {
      CConfigInfo cfg = newInstall("");
      SetClaimsData page = new SetClaimsData(ref cfg);
      bool saved = true;
      Assert.Equal(new[] { "SetClaimsData Dialog: Severe ERROR SegmentID.ctl not written" },
                   answering(() => saved = page.processOK2()));
      Assert.False(saved);
      Directory.CreateDirectory(cfg.getInstallFld() + "Data");
      Assert.Empty(answering(() => saved = page.processOK2()));
      Assert.True(saved);
      // The blank practice is joined after the default's trailing backslash, so "c:\claimsdata\"
      // plus "\" plus "" gives "c:\claimsdata\\".
      Assert.Equal(new[] { "<START_DFLT_BASE_DIR>", "c:\\claimsdata\\", "<START_DFLT_WORKING_DIR>", "c:\\claimsdata\\\\" },
                   File.ReadAllLines(cfg.getInstallFld() + "Data/SegmentID.ctl"));
   }
}
