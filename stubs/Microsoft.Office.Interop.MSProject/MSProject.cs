// Stand-in for Microsoft.Office.Interop.MSProject (the Project host program is not on this machine). Only the
// members Alvorio.Common calls: no plan can be opened (FileOpen gives false), so nothing is printed.
namespace Microsoft.Office.Interop.MSProject
{
    public enum PjPoolOpen { pjPromptPool = 0, pjPoolReadOnly = 1, pjPoolReadWrite = 2, pjPoolAndSharers = 3, pjDoNotOpenPool = 4 }
    public enum PjSaveType { pjDoNotSave = 0, pjSave = 1, pjPromptSave = 2 }

    public class ApplicationClass
    {
        public bool FileOpen(object Name, object ReadOnly, object Merge, object TaskInformation, object Table, object Sheet,
            object NoAuto, object UserID, object DatabasePassWord, object FormatID, object Map, object openPool, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object XMLName)
        {
            return false;
        }

        public bool FilePrint(object FromPage, object ToPage, object PageBreaks, object Draft, object Copies, object FromDate,
            object ToDate, object OnePageWide, object DateDivision, object TimeDivision, object TimescaleLabel)
        {
            return false;
        }

        public bool FileCloseEx(PjSaveType Save, object NoAuto, object CheckIn) { return true; }

        public bool Quit(PjSaveType SaveChanges) { return true; }
    }
}
