using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsRecordNote : System.Windows.Forms.Form
	{

		public fclsRecordNote()
		{
		}
	}
}
