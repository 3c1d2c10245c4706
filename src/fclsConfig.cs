using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsConfig : System.Windows.Forms.Form
	{
		public void SwitchToAdvancedTab()
		{
		}

		public fclsConfig()
		{
		}
	}
}
