using System;

namespace ConfigInfoName
{
   //==================
   // What the configuration pages share: the install folder that their files lie under, and
   // the claims-data folder and default practice that SetClaimsData reads from SegmentID.ctl.
   public class CConfigInfo
   {
      private String installFld;
      private String segClaimsData;
      private String segPractice;
      //==================
      // installFldIn must end with a directory separator: the pages join it directly to
      // their relative paths.
      public CConfigInfo(String installFldIn)
      {
         installFld = installFldIn;
      }
      //==================
      public String getInstallFld()
      {
         return installFld;
      }
      //==================
      public String getSegClaimsData()
      {
         return segClaimsData;
      }
      //==================
      public void setSegClaimsData(String segClaimsDataIn)
      {
         segClaimsData = segClaimsDataIn;
      }
      //==================
      public String getSegPractice()
      {
         return segPractice;
      }
      //==================
      public void setSegPractice(String segPracticeIn)
      {
         segPractice = segPracticeIn;
      }
      //==================
   }
}
