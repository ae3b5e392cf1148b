using System;
using System.Windows.Forms;
using ConfigInfoName;

namespace configCM
{
   //==================
   static class Program
   {
      //==================
      // The main window: the two pages on tabs, and one OK that saves them and closes the window.
      // Closing the window any other way saves nothing.
      [STAThread]
      static void Main()
      {
         CConfigInfo cmConfig = new CConfigInfo(AppDomain.CurrentDomain.BaseDirectory);
         Form mainForm = new Form();
         TabControl tabs = new TabControl();
         SetClaimsData claimsPage = new SetClaimsData(ref cmConfig);
         GetConnectionInfo connectionPage = new GetConnectionInfo(ref cmConfig);
         Button okButton = new Button();
         mainForm.Text = "configCM";
         mainForm.ClientSize = new System.Drawing.Size(580, 400);
         tabs.Dock = DockStyle.Fill;
         tabs.TabPages.Add(claimsPage);
         tabs.TabPages.Add(connectionPage);
         okButton.Text = "OK";
         okButton.Dock = DockStyle.Bottom;
         okButton.Click += delegate
         {
            // Both pages save, each showing its own errors, before the window may close.
            if(claimsPage.processOK2() & connectionPage.processOK2())
            {
               mainForm.Close();
            }
         };
         mainForm.Controls.Add(tabs);
         mainForm.Controls.Add(okButton);
         Application.Run(mainForm);
      }
   }
}
