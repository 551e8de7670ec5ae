using Android.Runtime;
namespace ZALREVIA.Core {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Resizetizer", "1.0.0.0")]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
	public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
	}
}
