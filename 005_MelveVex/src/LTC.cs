/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace MelveVex
{
    public class LTC
    {
#region Class Declaration
        public LTC()
        {
        }
#endregion
    }
}
