using System;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using DynamicTypeDescriptor;

namespace ELLARIO.Fonty
{
    public partial class FontDetailsView : DockContent
    {
        public FontDetailsView()
        {
            InitializeComponent();
        }

        public void SetObjects(FontSampleCollection obj)
        {
            if (obj == null)
                return;

            foreach (FontSample fsl in obj)
            {
                var details = new FontSampleDetails(fsl);
                DynamicTypeDescriptor.TypeDescriptor.InstallTypeDescriptor(details);
                DynamicTypeDescriptor.TypeDescriptor td = DynamicTypeDescriptor.TypeDescriptor.GetTypeDescriptor(details);
                td.GetProperties().Clear();

                pgFont.Site = td.GetSite();
                System.ComponentModel.TypeDescriptor.Refresh(pgFont.SelectedObject);
                pgFont.SelectedObject = details;
            }
        }

        void CreateFaceProperty(FontSampleDetails details)
        {
            var properyFace = new DynamicTypeDescriptor.PropertyDescriptor(
                details.GetType(),
                "Sample",
                typeof(FontSampleDetails),
                false,
                new Attribute[]
                {
                    new BrowsableAttribute(true),
                    new DisplayNameAttribute("Metrics"),
                    new DescriptionAttribute("Description of PropertyE"),
                    new CategoryAttribute("On-the-fly property"),
                    new DynamicTypeDescriptor.SortIDAttribute(1, 1)
                });
        }

        void OnPropertyEChanged(object sender, EventArgs e)
        {
            DynamicTypeDescriptor.TypeDescriptor td = DynamicTypeDescriptor.TypeDescriptor.GetTypeDescriptor(sender);
            PropertyDescriptorCollection pdc = td.GetProperties();
            DynamicTypeDescriptor.PropertyDescriptor pdBasic =
            pdc.Find("PropE", true) as DynamicTypeDescriptor.PropertyDescriptor;
        }
    }
}
