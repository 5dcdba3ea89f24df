namespace WelreNix {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class page_VehicleDetails : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// The page's normal layout. resetDetails puts it back as Content after the full-screen
        /// photo view replaces it.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private StackLayout mainStack;
        
        /// <summary>
        /// Photo strip. addImagesToCarousel and imagesNotAvailable add to it, and clearCarousel
        /// empties it.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private StackLayout imageCarousel;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private StackLayout imageFullDisplay;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_fullDesc;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_stockNum;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_listPrice;
        
        /// <summary>
        /// Restyled in setVehicleDetails to show either "On Hold" or "Begin Quote".
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Button quoteBtn;
        
        /// <summary>
        /// Padded and magnified in the constructor along with mainStack.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private StackLayout scrollStack;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_VIN;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_odo;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_odoType;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_extColor;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_intColor;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823")]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Label lbl_declarations;
        
        /// <summary>
        /// Must run before any field below is read. Each FindByName looks up the exact x:Name from
        /// the XAML, so renaming an element there needs the same string changed here, or the field
        /// is left unset.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(page_VehicleDetails));
            mainStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "mainStack");
            imageCarousel = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "imageCarousel");
            imageFullDisplay = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "imageFullDisplay");
            lbl_fullDesc = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_fullDesc");
            lbl_stockNum = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_stockNum");
            lbl_listPrice = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_listPrice");
            quoteBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<Button>(this, "quoteBtn");
            scrollStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "scrollStack");
            lbl_VIN = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_VIN");
            lbl_odo = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_odo");
            lbl_odoType = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_odoType");
            lbl_extColor = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_extColor");
            lbl_intColor = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_intColor");
            lbl_declarations = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_declarations");
        }
    }
}
