using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsManageClients : System.Windows.Forms.Form
	{

		public fclsManageClients()
		{
		}
	}
}
