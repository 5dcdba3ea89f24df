namespace WelreNix {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class test_splitViewMenu : global::Xamarin.Forms.MasterDetailPage {
        
        /// <summary>
        /// Root menu layout. The constructor pads it on iOS and passes it to glbStackMagnify.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private StackLayout mainStack;
        
        /// <summary>
        /// Must run before mainStack is used. The lookup string has to match the x:Name in the
        /// XAML.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(test_splitViewMenu));
            mainStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "mainStack");
        }
    }
}
