// Stand-in for the host application's framework: the signed-in user, with only what PrintControl reads.
namespace Velvelin.Face.SystemUserLogin
{
    /// <summary>
    /// 登录用户
    /// </summary>
    public class LoginEntity
    {
        /// <summary>
        /// 语言版本, a LanguageVersion as int; 0 is SimpleChinese
        /// </summary>
        public int Language = 0;
    }

    /// <summary>
    /// 登录信息
    /// </summary>
    public class LoginInfo
    {
        public static LoginEntity LoginEntity = new LoginEntity();
    }
}
