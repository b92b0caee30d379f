/*
 * Shows an error icon beside each property whose object reports a validation message through
 * IDataErrorInfo. The constructor gives the grid a site holding a GlyphService whose
 * QueryPropertyUIValueItems event is handled by VerifyDataErrorInfo, which adds one icon item per
 * failing property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;

namespace ArtControlLibrary
{
    public class PropertyGridEx : System.Windows.Forms.PropertyGrid
    {
        SimpleSite m_site;

        /// <summary>
        /// Built once in the static constructor and shared by every item; its handler is empty, so
        /// clicking the icon does nothing.
        /// </summary>
        private static readonly PropertyValueUIItemInvokeHandler sGlyphInvokeHandler;
        private static readonly Image sGlyphOverlayImage = SystemIcons.Error.ToBitmap();

        public PropertyGridEx()
        {
            m_site = new SimpleSite()
            {
                Name = "PropertyGridEx",
                Component = this
            };
            GlyphService uiService = new GlyphService();
            uiService.QueryPropertyUIValueItems += new PropertyValueUIHandler(VerifyDataErrorInfo);
            m_site.AddService<IPropertyValueUIService>(uiService);

            // The site is assigned only after the service is registered.
            this.Site = m_site;
        }

        static PropertyGridEx()
        {
            sGlyphInvokeHandler = new PropertyValueUIItemInvokeHandler(InitDataErrorInfoUIItemInvokeHandler);
        }

        public static void VerifyDataErrorInfo(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList valueUIItemList)
        {
            // A null context, or an instance without IDataErrorInfo, adds no item.
            IDataErrorInfo dei = (context == null ? null : context.Instance as IDataErrorInfo);
            string s = (propDesc != null ? propDesc.Name : null);

            if (dei != null && !string.IsNullOrEmpty(s))
            {
                string strError = dei[s];

                // An empty message means the property is valid; "Required" instead yields one icon
                // with that text.
                if (!string.IsNullOrEmpty(strError))
                {
                    valueUIItemList.Add(new PropertyValueUIItem(sGlyphOverlayImage, sGlyphInvokeHandler, strError));
                }
            }
        }

        private static void InitDataErrorInfoUIItemInvokeHandler(ITypeDescriptorContext context, PropertyDescriptor propDesc, PropertyValueUIItem item)
        {
        }

    }
}
