// Stands in for the QuateMex SDK core: the sign-in state kept by LinkAuthWrapper (the current Link session token).
namespace QuateMex.Impl
{
    public class LinkAuthModel
    {
        public string LinkSessionToken { get; set; }
    }
}
