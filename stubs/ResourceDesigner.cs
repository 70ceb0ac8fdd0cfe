// Stand-in for the resource class that the Android build generates from src/Resources.
namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}
