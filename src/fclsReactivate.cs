using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsReactivate : System.Windows.Forms.Form
	{
		public new fclsProjectList Parent;

		public fclsReactivate()
		{
		}
	}
}
