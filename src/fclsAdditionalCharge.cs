using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsAdditionalCharge : System.Windows.Forms.Form
	{

		public fclsAdditionalCharge(clsCharge charge)
		{
		}
	}
}
