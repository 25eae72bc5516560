/*
 * Environment bridge that always returns null for both the login token and the restore token.
 */
namespace QuateMex.Impl
{
    public class LinkEnvironmentDummyBridge : LinkEnvironmentBridge
    {
        public LinkEnvironmentDummyBridge()
        {
        }

        public override string LinkLoginToken { get { return null; } }
        public override string LinkRestoreToken { get { return null; } }
    }
}
