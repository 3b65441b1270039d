using System;
using System.Reflection;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Shows the application's name, version and copyright, read from the assembly.
    /// </summary>
    public partial class frmAbout : Form
    {
        #region Constructors

        public frmAbout()
        {
            // InitializeComponent must run first, because it creates the labels that the lines
            // below write to.
            InitializeComponent();

            Assembly lAssembly = Assembly.GetExecutingAssembly();
            object[] lProduct = lAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            object[] lCopyright = lAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

            lblProductName.Text = (lProduct.Length > 0) ? ((AssemblyProductAttribute)lProduct[0]).Product : lAssembly.GetName().Name;
            lblVersion.Text = "Version " + lAssembly.GetName().Version.ToString();
            lblCopyright.Text = (lCopyright.Length > 0) ? ((AssemblyCopyrightAttribute)lCopyright[0]).Copyright : "";
            // The window title reuses the product label, so it also shows the assembly name when
            // no product attribute exists.
            this.Text = "About " + lblProductName.Text;
        }

        #endregion
    }
}
