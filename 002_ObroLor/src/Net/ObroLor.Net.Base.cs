/*
 * Checks with one regular expression whether a string looks like an absolute Windows folder path,
 * rooted at a drive letter or a backslash.
 */
using System.Text.RegularExpressions;


using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.BaseProtocol;

namespace ObroLor.Net
{
    public static class Base
    {
        public static bool CheckPath(string strPath)
        {
            Regex re = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\/:*?<>""|]([^/:*?<>""|]*))+)$");
            return re.IsMatch(strPath);
        }
    }
}
