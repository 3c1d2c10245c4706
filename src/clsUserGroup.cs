using System.Security.Cryptography;
using System.Windows.Forms;

namespace Raltato {
    /// <summary>
    /// A user group identified only by its name; HasAccess is a flag the caller sets for each use.
    /// </summary>
    public class clsUserGroup {
        public string Name;
        public bool HasAccess;

        public clsUserGroup(string name, bool access) {
            Name = name;
            HasAccess = access;
        }

        /// <summary>
        /// The user groups of the database, by name, each without access.
        /// </summary>
        public static System.Collections.ArrayList GetUserGroups() {
            System.Collections.ArrayList groups = new System.Collections.ArrayList();
            foreach (System.Data.DataRow dr in clsRaltato.dbRaltato.QueryDatabase("SELECT user_group FROM UserGroups ORDER BY user_group").Rows)
                groups.Add(new clsUserGroup(dr["user_group"].ToString(), false));
            return groups;
        }

        /// <summary>
        /// Stores the new group.
        /// </summary>
        public void Add() {
            // Name is the value that Delete and the other tables use to refer to this group.
            clsRaltato.dbRaltato.ExecuteDatabase("INSERT INTO UserGroups (user_group) VALUES (@user_group)", new clsDatabaseParameter("user_group", Name));
        }

        /// <summary>
        /// Deletes the group with its access to projects; its users are left without a group.
        /// </summary>
        public void Delete() {
            // All three statements match on Name, so it must still hold the stored name.
            clsDatabaseParameter group = new clsDatabaseParameter("user_group", Name);
            clsRaltato.dbRaltato.ExecuteDatabase("UPDATE Users SET user_group='' WHERE user_group=@user_group", group);
            clsRaltato.dbRaltato.ExecuteDatabase("DELETE FROM Access WHERE user_group=@user_group", group);
            clsRaltato.dbRaltato.ExecuteDatabase("DELETE FROM UserGroups WHERE user_group=@user_group", group);
        }

        /// <summary>
        /// ToString wird in der CheckListBox verwendet,
        /// welche (warum auch immer) erst ToString aufruft um dem Item Datencontainer anzulegen
        /// und danach erst den Wert der Checkbox aus dem Item liest.
        /// </summary>
        public override string ToString() {
            // Must return Name, since this is the text the list shows for each item.
            return Name;
        }
    }
}
