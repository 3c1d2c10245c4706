using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsProjectProperties : System.Windows.Forms.Form
	{
		public new fclsProjectList Parent;

		public fclsProjectProperties(clsProject project, clsUser user)
		{
		}
	}
}
