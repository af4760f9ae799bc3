// Part of the local server stand-in (see Program.cs): users, groups, recycle bin and scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CookComputing.XmlRpc;
using com.melmedex.ingress.connector.model;

namespace EkmServer
{
    /// <summary>
    /// Keeps users and groups in static dictionaries, seeding users from Program.Settings and
    /// giving each one a model object from DataManager.NewObject. Each XML-RPC method takes
    /// Program.Lock and finds the caller through UserOf; admin-only methods go through AdminOf,
    /// which throws Fail for a non-admin. Users and groups share one namespace: creating either
    /// refuses a name held by the other, and deleteMember drops the name from both dictionaries and
    /// from every group's member sets. ChangeGroup checks every member before changing any, so one
    /// bad name leaves the group untouched. addSubgroups refuses a subgroup that already contains
    /// the target group, which keeps the recursive BelongsTo from looping.
    /// </summary>
    public class User
    {
        public string Name;
        public string Password;
        public bool Admin;
        public string UnitSystem;
        public string Token;
        public ModelObject Object;
    }

    public class Group
    {
        public ModelObject Object;
        public HashSet<string> Users = new HashSet<string>();
        public HashSet<string> Subgroups = new HashSet<string>();
    }

    public class AdministrationManager
    {
        public static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public static readonly Dictionary<string, Group> Groups = new Dictionary<string, Group>();

        static AdministrationManager()
        {
            foreach (UserSettings settings in Program.Settings.users)
            {
                Users[settings.name] = new User
                {
                    Name = settings.name, Password = settings.password, Admin = settings.admin, UnitSystem = settings.unitSystem,
                    Object = DataManager.NewObject("User", settings.name, "/System/Users/" + settings.name, "admin")
                };
            }
        }

        /// <summary>The user of an open connection.</summary>
        public static User UserOf(string connName)
        {
            return Users[ConnectionFactory.Open(connName).username];
        }

        /// <summary>Whether the user or group is in the group, directly or through its subgroups.</summary>
        public static bool BelongsTo(string member, string group)
        {
            Group found;
            if (!Groups.TryGetValue(group, out found))
                return false;
            return found.Users.Contains(member) || found.Subgroups.Contains(member)
                || found.Subgroups.Any(subgroup => BelongsTo(member, subgroup));
        }

        public XmlRpcStruct createUser(string name, string userName, string jobExecUser, string jobExecPw)
        {
            lock (Program.Lock)
            {
                User admin = AdminOf(name);
                if (Users.ContainsKey(userName) || Groups.ContainsKey(userName))
                    throw new Fail("A user or group named " + userName + " exists already");
                User user = new User { Name = userName, UnitSystem = admin.UnitSystem,
                    Object = DataManager.NewObject("User", userName, "/System/Users/" + userName, admin.Name) };
                Users[userName] = user;
                return DataManager.Reply(user.Object, admin);
            }
        }

        public XmlRpcStruct createGroup(string name, string groupName)
        {
            lock (Program.Lock)
            {
                User admin = AdminOf(name);
                if (Users.ContainsKey(groupName) || Groups.ContainsKey(groupName))
                    throw new Fail("A user or group named " + groupName + " exists already");
                Group group = new Group { Object = DataManager.NewObject("Group", groupName, "/System/Groups/" + groupName, admin.Name) };
                Groups[groupName] = group;
                return DataManager.Reply(group.Object, admin);
            }
        }

        public XmlRpcStruct findUser(string name, string userName)
        {
            lock (Program.Lock)
            {
                User user;
                return Users.TryGetValue(userName, out user) ? DataManager.Reply(user.Object, UserOf(name)) : new XmlRpcStruct();
            }
        }

        public XmlRpcStruct findGroup(string name, string groupName)
        {
            lock (Program.Lock)
            {
                Group group;
                return Groups.TryGetValue(groupName, out group) ? DataManager.Reply(group.Object, UserOf(name)) : new XmlRpcStruct();
            }
        }

        public XmlRpcStruct deleteMember(string name, string memberName)
        {
            lock (Program.Lock)
            {
                AdminOf(name);
                bool removed = Users.Remove(memberName) | Groups.Remove(memberName);
                foreach (Group group in Groups.Values)
                {
                    group.Users.Remove(memberName);
                    group.Subgroups.Remove(memberName);
                }
                return Program.Struct("result", removed);
            }
        }

        public XmlRpcStruct addUsersToGroup(string name, string[] users, string groupName)
        {
            return ChangeGroup(name, groupName, users, Users.ContainsKey, (group, member) => group.Users.Add(member));
        }

        public XmlRpcStruct removeUsersFromGroup(string name, string[] users, string groupName)
        {
            return ChangeGroup(name, groupName, users, Users.ContainsKey, (group, member) => group.Users.Remove(member));
        }

        public XmlRpcStruct addSubgroups(string name, string[] subgroups, string groupName)
        {
            return ChangeGroup(name, groupName, subgroups, subgroup => Groups.ContainsKey(subgroup) && subgroup != groupName
                && !BelongsTo(groupName, subgroup), (group, member) => group.Subgroups.Add(member));
        }

        public XmlRpcStruct removeSubgroups(string name, string[] subgroups, string groupName)
        {
            return ChangeGroup(name, groupName, subgroups, Groups.ContainsKey, (group, member) => group.Subgroups.Remove(member));
        }

        public XmlRpcStruct belongsTo(string name, string member, string groupName)
        {
            lock (Program.Lock)
            {
                UserOf(name);
                if (!Groups.ContainsKey(groupName))
                    throw new Fail("No such group: " + groupName);
                if (!Users.ContainsKey(member) && !Groups.ContainsKey(member))
                    throw new Fail("No such user or group: " + member);
                return Program.Struct("result", BelongsTo(member, groupName));
            }
        }

        /// <summary>Puts the deleted objects with these archive ids (all of them for none) back at their paths.</summary>
        public XmlRpcStruct restoreRecycleBin(string name, string[] idsToRestore)
        {
            lock (Program.Lock)
            {
                AdminOf(name);
                List<ModelObject> restore = DataManager.RecycleBin.Where(o => idsToRestore.Length == 0 || idsToRestore.Contains(o.ArchiveId)).ToList();
                string missing = idsToRestore.FirstOrDefault(id => !restore.Any(o => o.ArchiveId == id));
                if (missing != null)
                    throw new Fail("Not in the recycle bin: " + missing);
                foreach (ModelObject deleted in restore)
                {
                    DataManager.Restore(deleted);
                }
                return new XmlRpcStruct();
            }
        }

        public XmlRpcStruct clearRecycleBin(string name)
        {
            lock (Program.Lock)
            {
                AdminOf(name);
                DataManager.RecycleBin.Clear();
                return new XmlRpcStruct();
            }
        }

        public XmlRpcStruct getServerTime(string name)
        {
            lock (Program.Lock)
            {
                UserOf(name);
                return Program.Struct("result", DateTime.Now.ToString("o"));
            }
        }

        public XmlRpcStruct getCurrentUsersUnitSystem(string name)
        {
            lock (Program.Lock)
            {
                return Program.Struct("result", UserOf(name).UnitSystem);
            }
        }

        /// <summary>Runs a script file: the stand-in reads it and records the run in its log.</summary>
        public XmlRpcStruct executeScript(string connName, string script)
        {
            lock (Program.Lock)
            {
                User user = UserOf(connName);
                if (!File.Exists(script))
                    throw new Fail("Script file not found: " + script);
                Program.Log(user.Name + " ran script " + script + " (" + File.ReadAllText(script).Length + " characters)");
                return new XmlRpcStruct();
            }
        }

        private static User AdminOf(string connName)
        {
            User user = UserOf(connName);
            if (!user.Admin)
                throw new Fail("User " + user.Name + " is not an administrator");
            return user;
        }

        private static XmlRpcStruct ChangeGroup(string name, string groupName, string[] members, Func<string, bool> valid, Action<Group, string> change)
        {
            lock (Program.Lock)
            {
                AdminOf(name);
                Group group;
                if (!Groups.TryGetValue(groupName, out group))
                    throw new Fail("No such group: " + groupName);
                string invalid = members.FirstOrDefault(member => !valid(member));
                if (invalid != null)
                    throw new Fail("Invalid member for group " + groupName + ": " + invalid);
                foreach (string member in members)
                {
                    change(group, member);
                }
                return new XmlRpcStruct();
            }
        }
    }
}
