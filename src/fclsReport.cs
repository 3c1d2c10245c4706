using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsReport : System.Windows.Forms.Form
	{
		public new fclsProjectList Parent;

		public fclsReport(clsReport report)
		{
		}
	}
}
