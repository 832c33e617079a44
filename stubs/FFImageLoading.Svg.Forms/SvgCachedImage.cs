// Stand-in for FFImageLoading.Svg.Forms: SVG images read from embedded resources.
using System.Reflection;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage { }

    public class SvgImageSource : StreamImageSource
    {
        /// <summary>The resource's name, e.g. "MobileBanking.Resources.checked.svg".</summary>
        public string Resource { get; private set; }

        /// <summary>An SVG embedded in the given assembly, by default the caller's.</summary>
        public static SvgImageSource FromResource(string resource, Assembly resolvingAssembly = null)
        {
            var assembly = resolvingAssembly ?? Assembly.GetCallingAssembly();
            return new SvgImageSource { Resource = resource, Stream = token => System.Threading.Tasks.Task.FromResult(assembly.GetManifestResourceStream(resource)) };
        }

        public override string ToString() => Resource;
    }
}
