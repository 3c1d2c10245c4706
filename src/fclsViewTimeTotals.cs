using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsViewTimeTotals : System.Windows.Forms.Form
	{

		public fclsViewTimeTotals()
		{
		}
	}
}
