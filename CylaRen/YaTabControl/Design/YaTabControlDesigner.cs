/*
 * Gives a YaTabControl its behaviour in the form designer: verbs to add and remove pages, mouse
 * clicks that scroll the tab strip or select a tab, and clearing TabDrawer when that drawer
 * component is deleted. Each change it makes is followed by component-change notifications, so the
 * designer host records the new property value. Initialize must accept the component first,
 * because every other member works through the control it stores.
 */
namespace CylaRen.YaTabControl.Design
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class YaTabControlDesigner : ControlDesigner
	{
		private DesignerVerbCollection verbcol;
		private YaTabControl ytc;

		public override void Initialize(IComponent component)
		{
			ytc = component as YaTabControl;
			// For any other component type an error is shown and base.Initialize is skipped.
			if(ytc == null)
			{
				DisplayError(new ArgumentException("Component must be a YaTabControl", "component"));
				return;
			}
			base.Initialize (component);

			// Hook into the removed event when using the component designer
			IComponentChangeService cs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if(cs != null)
			{
				cs.ComponentRemoved += new ComponentEventHandler(cs_ComponentRemoved);
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get 
			{
				// The verbs are built once and reused on every later request.
				if(verbcol == null)
				{
					verbcol = new DesignerVerbCollection();
					verbcol.Add(new DesignerVerb("Add New Page", new EventHandler(designer_AddNewPage)));
					verbcol.Add(new DesignerVerb("Remove Current Page", new EventHandler(designer_RemoveCurrentPage)));
				}
				return verbcol;
			}
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				if(ytc.Created)
				{
					if(m.HWnd == ytc.Handle)
					{
						switch(m.Msg)
						{
							case NativeMethods.WM_LBUTTONDOWN:
								// The low word of LParam is x and the high word is y. Shifting
								// left and then right by 16 sign-extends x. Example: LParam
								// 0x00280010 gives x 16, y 40.
								int x = m.LParam.ToInt32() << 16 >> 16;
								int y = m.LParam.ToInt32() >> 16;
								int oldTabIndex = ytc.SelectedIndex;
								// lets scroll
								if(ytc.ScrollButtonStyle == ScrollButtonStyle.Arrow)
								{
									// A break inside this if leaves the whole switch. A click on a
									// scroll button therefore scrolls by 10 and skips the tab hit
									// test.
									if(ytc.GetLeftScrollButtonRect().Contains(x, y))
									{
										ytc.ScrollTabs(-10);
										break;
									}
								}
								if(ytc.ScrollButtonStyle == ScrollButtonStyle.Arrow)
								{
									if(ytc.GetRightScrollButtonRect().Contains(x, y))
									{
										ytc.ScrollTabs(10);
										break;
									}
								}
								// Tabs are tested in order, and the first rectangle holding the
								// point selects its tab. This break ends only the loop.
								for(int i = 0; i < ytc.Controls.Count; i++)
								{
									Rectangle r = ytc.GetTabRect(i);
									if(r.Contains(x, y))
									{
										ytc.SelectedIndex = i;
										RaiseComponentChanging(TypeDescriptor.GetProperties(Control)["SelectedIndex"]);
										RaiseComponentChanged(TypeDescriptor.GetProperties(Control)["SelectedIndex"], oldTabIndex, i);
										break;
									}
								}
								break;
							// Double clicks only scroll and never change the selected tab.
							case NativeMethods.WM_LBUTTONDBLCLK:
								x = m.LParam.ToInt32() << 16 >> 16;
								y = m.LParam.ToInt32() >> 16;
								if(ytc.ScrollButtonStyle == ScrollButtonStyle.Arrow)
								{
									if(ytc.GetLeftScrollButtonRect().Contains(x, y))
									{
										ytc.ScrollTabs(-10);
										break;
									}
								}
								if(ytc.ScrollButtonStyle == ScrollButtonStyle.Arrow)
								{
									if(ytc.GetRightScrollButtonRect().Contains(x, y))
									{
										ytc.ScrollTabs(10);
										break;
									}
								}
								break;
						}
					}
				}
			}
			finally
			{
				// Runs even if the handling above throws, so the designer's own mouse handling
				// still gets every message.
				base.WndProc (ref m);
			}
		}

		public override void DoDefaultAction()
		{
			// Nothing here since we can't determan the correct page
			// because of the mouse info is only obtainable by WndProc
		}

		#region Private methods
		private void cs_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			// If the tab drawer was removed, reset the TabDrawer to null
			if(e.Component == ytc.TabDrawer)
			{
				ytc.TabDrawer = null;
				RaiseComponentChanging(TypeDescriptor.GetProperties(Control)["TabDrawer"]);
				RaiseComponentChanged(TypeDescriptor.GetProperties(Control)["TabDrawer"], e.Component, null);
			}
		}
		private void designer_AddNewPage(object sender, EventArgs e)
		{
			IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
			if(dh != null)
			{
				int oldTabIndex = ytc.SelectedIndex;
				// The page's name and caption are the first free YaTabPage<n>. Creating it through
				// the host makes it a designed component.
				string newName = GetNewTabPageKey();
				YaTabPage ytp = dh.CreateComponent(typeof(YaTabPage), newName) as YaTabPage;
				ytp.Text = newName;
				ytc.Controls.Add(ytp);
				ytc.SelectedTab = ytp;
				RaiseComponentChanging(TypeDescriptor.GetProperties(Control)["SelectedIndex"]);
				RaiseComponentChanged(TypeDescriptor.GetProperties(Control)["SelectedIndex"], oldTabIndex, ytc.SelectedIndex);
			}
		}
		private void designer_RemoveCurrentPage(object sender, EventArgs e)
		{
			IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
			if(dh != null)
			{
				int oldTabIndex = ytc.SelectedIndex;
				if(oldTabIndex > -1)
				{
					YaTabPage ytp = ytc.SelectedTab;
					ytc.Controls.Remove(ytp);
					// The page leaves the control's collection before the host destroys it. The
					// change is always reported with new index 0.
					dh.DestroyComponent(ytp);
					RaiseComponentChanging(TypeDescriptor.GetProperties(Control)["SelectedIndex"]);
					RaiseComponentChanged(TypeDescriptor.GetProperties(Control)["SelectedIndex"], oldTabIndex, 0);
				}
			}
		}

		private string GetNewTabPageKey()
		{
			int seed = 1;
			System.Collections.Hashtable usedKeyValues = new System.Collections.Hashtable(ytc.Controls.Count);
			foreach(Control item in ytc.Controls)
			{
				usedKeyValues[item.Name] = null;
			}
			// The smallest unused number wins: with YaTabPage1 and YaTabPage3 present, seed stops
			// at 2. Names compare case-sensitively.
			while(usedKeyValues.ContainsKey("YaTabPage" + seed))
				seed++;
			return "YaTabPage" + seed;
		}
		#endregion

		#region NativeMethods
		private class NativeMethods
		{
			public const int 	WM_LBUTTONDOWN =			0x0201;		// win32 OS
			public const int 	WM_LBUTTONDBLCLK =			0x0203;		// win32 OS
		}

		#endregion
	}
}
