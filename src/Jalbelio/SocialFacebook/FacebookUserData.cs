namespace Jalbelio.SocialFacebook
{
    /// <summary>
    /// The signed-in Facebook user.
    /// </summary>
    public class FacebookUserData
    {
        public string FbId;

        public FacebookUserData(string fbId)
        {
            FbId = fbId;
        }
    }
}
