using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsUpgrade : System.Windows.Forms.Form
	{

		public fclsUpgrade()
		{
		}
	}
}
