using System.Security.Cryptography;
using System.Windows.Forms;

namespace Raltato {
    public class clsUserGroup {
        public string Name;
        public bool HasAccess;

        public clsUserGroup(string name, bool access) {
            Name = name;
            HasAccess = access;
        }

        /// <summary>
        /// ToString wird in der CheckListBox verwendet,
        /// welche (warum auch immer) erst ToString aufruft um dem Item Datencontainer anzulegen
        /// und danach erst den Wert der Checkbox aus dem Item liest.
        /// </summary>
        public override string ToString() {
            return Name;
        }
    }
}
