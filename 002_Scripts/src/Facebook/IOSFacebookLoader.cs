/*
 * Supplies the loader's Facebook implementation as the IOSFacebook component, adding one when none
 * exists.
 */
namespace Facebook
{
	public class IOSFacebookLoader : global::FB.CompiledFacebookLoader
	{
        protected override IFacebook fb 
        {
            get 
            {
                return FBComponentFactory.GetComponent<IOSFacebook>(IfNotExist.AddNew);
            }
        }	
	}
}
