/*
 * Shows details for a collection of font samples in a docked property grid. Each sample is wrapped
 * in a FontSampleDetails object, a dynamic type descriptor is installed on the wrapper, and the
 * whole set is then handed to the grid.
 */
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

        public void SetObjects(FontSampleCollection samples)
        {
            // A null collection leaves the grid's current selection unchanged.
            if (samples == null)
                return;

            // Every sample is shown; the grid lists what they have in common.
            var selected = new System.Collections.Generic.List<object>();
            foreach (FontSample sample in samples)
            {
                var details = new FontSampleDetails(sample);
                DynamicTypeDescriptor.TypeDescriptor.InstallTypeDescriptor(details);
                DynamicTypeDescriptor.TypeDescriptor td = DynamicTypeDescriptor.TypeDescriptor.GetTypeDescriptor(details);

                pgFont.Site = td.GetSite();
                System.ComponentModel.TypeDescriptor.Refresh(pgFont.SelectedObject);
                selected.Add(details);
            }
            // The grid receives the whole set in a single assignment after the loop. An empty
            // collection produces an empty array.
            pgFont.SelectedObjects = selected.ToArray();
        }
    }
}
