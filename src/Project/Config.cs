/*
 * Shared static settings; PnxBaseMain.SetUser fills UserName and Email from the server's answer.
 */
namespace Project
{
    public static class Config
    {
        public static string AppPath;
        public static string ImgPath2;
        public static string UserName;
        public static string Email;
    }
}
