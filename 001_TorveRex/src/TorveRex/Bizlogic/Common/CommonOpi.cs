namespace TorveRex.Bizlogic.Common
{
    /// <summary>The shared message boxes (AlvorioWinLib.Common.MsgBox) under the client's name.</summary>
    public class MsgBoxA : AlvorioWinLib.Common.MsgBox
    {
    }

    /// <summary>The shared file helpers (AlvorioWinLib.Common.FileOpi) under the client's name.</summary>
    public class FileOpi : AlvorioWinLib.Common.FileOpi
    {
        /// <summary>Copies a file, making the target's folder (TBContext.FileOpi is an instance).</summary>
        public new void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            DirectoryOpi.Exists(System.IO.Path.GetDirectoryName(destFileName), true);
            AlvorioWinLib.Common.FileOpi.Copy(sourceFileName, destFileName, overwrite);
        }
    }

    /// <summary>The shared folder helpers (AlvorioWinLib.Common.DirectoryOpi) under the client's name.</summary>
    public class DirectoryOpi : AlvorioWinLib.Common.DirectoryOpi
    {
    }

    /// <summary>The JSON helper of the suite (Alvorio.ZTB.QingBiao.Common.JSONHelper) under the client's name.</summary>
    public static class JSONHelper
    {
        public static string JsonSerializer(object obj)
        {
            return Alvorio.ZTB.QingBiao.Common.JSONHelper.JsonSerializer(obj);
        }

        public static T DeserializeObject<T>(string data)
        {
            return Alvorio.ZTB.QingBiao.Common.JSONHelper.DeserializeObject<T>(data);
        }
    }
}
