// Stand-in for the maker's UC framework (not rebuilt): the product-code window does real work; the other views are empty forms.
using System.Windows.Forms;
using UC.Common;
using UC.Common.Cloud;
using UC.Common.Extensions;
using UC.Common.Presentation;

namespace UC.Presentation.Windows.Views
{
    public class ProductCodeFormView : Form, IView
    {
        private readonly IDiscoveryService _discoveryService;
        private readonly TextBox _productCode = new TextBox { Left = 12, Top = 32, Width = 260, Text = UcEnvironment.ProductCodeOverride };
        private readonly Label _status = new Label { Left = 12, Top = 90, Width = 260 };

        public ProductCodeFormView(IDiscoveryService discoveryService)
        {
            _discoveryService = discoveryService;
            var ok = new Button { Text = "OK", Left = 197, Top = 60 };
            ok.Click += (sender, e) => CheckProductCode();
            Controls.AddRange(new Control[] { new Label { Text = "Product code:", Left = 12, Top = 12, Width = 260 }, _productCode, ok, _status });
            AcceptButton = ok;
            Text = "Integrator";
            Width = 300;
            Height = 160;
        }

        private void CheckProductCode()
        {
            if (_productCode.Text.IsNullOrEmpty())
            {
                _status.Text = "Please enter a product code.";
            }
            else if (_discoveryService.Discover(_productCode.Text))
            {
                Close();
            }
            else
            {
                _status.Text = "The product code was not recognised.";
            }
        }
    }

    public class ChangePasswordFormView : Form, IView { }
    public class AppBarHostFormView : Form, IView { }
    public class AddContactFormView : Form, IView { }
    public class PreviewFormView : Form, IView { }
    public class ToolbarFormView : Form, IView { }
    public class ConfigurationFormView : Form, IView { }
    public class CallHistoryFormView : Form, IView { }
    public class PresenceFormView : Form, IView { }
    public class TrayFormView : Form, IView { }
    public class PeerInfoFormView : Form, IView { }
    public class ContactFormView : Form, IView { }
    public class SearchFormView : Form, IView { }
    public class LoginFormView : Form, IView { }
    public class FirstTimeWizardView : Form, IView { }
    public class EditCrmContactFormView : Form, IView { }
    public class CallSettingsFormView2 : Form, IView { }
    public class TapiConfigFormView : Form, IView { }
    public class DedupSearchFormView : Form, IView { }
}
