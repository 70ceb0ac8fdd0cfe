/*
 * Exposes the generated resource constants under this project's namespace.
 */
using _Microsoft.Android.Resource.Designer;

namespace UniversalApp.Android
{
    public class Resource: ResourceConstant
    {
    }
}
