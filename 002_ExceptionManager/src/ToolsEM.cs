using System;
using Ionic.Zip;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Security.Policy;
using System.Security.Permissions;
using System.Text;
using System.Management;
using System.Windows.Forms;
using System.Collections.Generic;
using ExceptionManager;
using System.Linq;


namespace ExceptionManager
{
    /// <summary>
    /// TempFile is an instance method, so it needs a ToolsEM object, while the other helpers are
    /// static.
    /// </summary>
    public class ToolsEM
    {
        // Get all the USB Drives and there roots path.
        #region GetRemovableDriverList
        public static List<string> GetRemovableDriveList()
        {
            // Create a generic list for the drive entries.
            List<string> drives = new List<string>();

            // Using a foreach to get all the drivers throughout our DriveInfo and DriveType
            foreach (DriveInfo drivess in DriveInfo.GetDrives())
            {
                // If the DriveType is removable (Thumb drive / USB Driver in this case) and it holds a
                // medium (an empty card reader slot has no volume label to read), add it to the list
                if (drivess.DriveType == DriveType.Removable && drivess.IsReady)
                {
                    // Format the entry as the volume label followed by the root path.
                    StringBuilder driveinfo = new StringBuilder(drivess.VolumeLabel);
                    driveinfo.Append(" (");
                    // Entries read like "LABEL (E:\)", with the label first and the root path in
                    // parentheses.
                    driveinfo.Append(drivess.RootDirectory);
                    driveinfo.Append(")");
                    
                    // Add the drivers to the generic list that we have created
                    drives.Add(driveinfo.ToString());
                }
            }
            return drives;
        }
        #endregion

        #region TempFile
        // Create the temporary file name
        public string TempFile()
        {
            // Any exception yields null instead of a path, so callers must check for null. The
            // name is only checked for existence; no file is created or reserved.
            try
            {
                // Generate a random number of an intengers
                Random random = new Random();

                // Set the variable as the temp path of the user's computor, add a random number, add a set file type - (.dec)
                string randompath = System.IO.Path.GetTempPath() + RandomString(4) + random.Next(100, 999).ToString() + ".dec";

                // If the file already exists
                if (File.Exists(randompath))
                {
                    // Then loop thruogh until we find one that doesn't
                    while (File.Exists(randompath))
                    {
                        // start the path over again, random number, attach as well
                        randompath = System.IO.Path.GetTempPath() + RandomString(4) + random.Next(100, 999).ToString() + ".dec";
                    }
                }

                // Return that path, that way we can get it.
                return randompath;
            }
            // Catch any errors.
            catch (Exception)
            {
                // Return nothing
                return null;
            }

        }

        // Create our random string method
        private static string RandomString(int size)
        {
            // Generate a random integer as well.
            Random random = new Random();

            // Create our temporary random string
            StringBuilder tempyrndm = new StringBuilder();

            // Return the Floored number as a character
            for (int iK = 0; iK < size; iK++)
            {
                // 26 * NextDouble() lies in [0, 26), so adding 65 and flooring gives 65 to 90, the
                // ASCII codes for 'A' to 'Z'. For example, 0.5 gives 78, which is 'N'.
                tempyrndm.Append(Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65))));
            }

            // Return the random string as a string
            return tempyrndm.ToString();
        }
        #endregion
    }
}
