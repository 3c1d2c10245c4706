using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsEditTemplate : System.Windows.Forms.Form
	{

		public fclsEditTemplate(string fileName)
		{
		}
	}
}
