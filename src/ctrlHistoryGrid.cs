using System.Collections;
using System.Windows.Forms;

namespace Raltato
{
	public class ctrlHistoryGrid : Panel
	{
		public ArrayList Blocks = new ArrayList();
	}
}
