#pragma warning disable 1591

namespace MobileBanking.Droid {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {

		public partial class Styleable {
			private Styleable() {
			}
		}
		
		public class Id {
			// aapt resource value: 0x7f0b0000
			public const int flashIcon = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int flashMode = 2131427329;

			// aapt resource value: 0x7f0b0002
			public const int takePhotoButton = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int texture = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int toggleFlashLayout = 2131427332;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			// aapt resource value: 0x7f0e0000
			public const int CameraInterfaceView1 = 2131623936;

			// aapt resource value: 0x7f0e0001
			public const int CameraView1 = 2131623937;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Xml {
			// aapt resource value: 0x7f120000
			public const int file_paths = 2131886080;

			// aapt resource value: 0x7f120001
			public const int image_share_filepaths = 2131886081;

			// aapt resource value: 0x7f120002
			public const int standalone_badge = 2131886082;

			// aapt resource value: 0x7f120003
			public const int standalone_badge_gravity_bottom_end = 2131886083;

			// aapt resource value: 0x7f120004
			public const int standalone_badge_gravity_bottom_start = 2131886084;

			// aapt resource value: 0x7f120005
			public const int standalone_badge_gravity_top_start = 2131886085;

			// aapt resource value: 0x7f120006
			public const int standalone_badge_offset = 2131886086;

			// aapt resource value: 0x7f120007
			public const int xamarin_essentials_fileprovider_file_paths = 2131886087;

			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
