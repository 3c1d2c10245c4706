using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsHistory : System.Windows.Forms.Form
	{

		public fclsHistory()
		{
		}
	}
}
