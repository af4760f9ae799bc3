using System;
using System.Collections.Generic;
using com.melmedex.ingress.connector.utils;

namespace com.melmedex.ingress.connector.model.spec {

    /// <summary>
    /// A named action under a slash-separated parent path, holding a macro and a list of permission
    /// names.
    /// </summary>
    public class CustomAction {

        private string name;
        private String[] parents = new String[0];
        private String macro;

        public String Name {
            get {
                return name;
            }
            set {
                // The value is split at the last slash. "A/B/C" gives name "C" and parents
                // ["A","B"], and "C" gives no parents. A leading "/A" gives parents [""].
                int idx = value.LastIndexOf("/");
                if (idx == -1) {
                    this.name = value;
                    this.parents = new String[0];
                }
                else {
                    this.name = value.Substring(idx + 1);
                    this.parents = value.Substring(0, idx).Split('/');
                }
            }
        }

        public String[] Parents {
            get {
                return this.parents;
            }
            set {
                this.parents = value;
            }
        }
        
        public String Macro {
            get { return this.macro; }
            set { this.macro = value; }
        }

        public LinkedList<String> Permissions {
            get { return this.permissions; }
            set { this.permissions = value; }
        }


        /// <summary>
        /// Starts empty. SetPermissions only appends, so repeated calls accumulate entries.
        /// </summary>
        private LinkedList<String> permissions = new LinkedList<String>();

        public CustomAction() { }

        public CustomAction(String name, String macro, String permissions) {
            this.Name = name;
            this.Macro = macro;
            this.SetPermissions(permissions);
        }

        /// <summary>
        /// override to ensure that actions are only defined once
        /// in the list of custom actions
        /// </summary>
        /// <param name="obj">other object to test against</param>
        /// <returns>true iff this and obj are equal as otherwiase defined</returns>
        public override Boolean Equals(Object obj)
        {
            // Any other type, including null, falls back to reference equality.
            if (obj == null || ! obj.GetType().Equals(this.GetType())) {
                return base.Equals(obj);
            } else {
                CustomAction other = (CustomAction)obj;
                //  Names must be equal
                if (!String.Equals(this.name, other.name)) {
                    return false;
                }
                //  Paths must be equal
                else if (!Utils.ArrayEquals<String>(this.parents,other.parents)) {
                    return false;
                }
                //  Macros must be equal
                else if (!String.Equals(this.macro, other.macro)) {
                    return false;
                }
                //  Permissions must be equal
                else if (!Utils.CollectionEquals<String>(this.permissions, other.permissions)) {
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Computes a hash code from the name, macro, parents and permissions.
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {

            // 31-multiplier hash over the name, then the macro, then each parent and each
            // permission in order. A different order gives a different hash, and arithmetic wraps
            // in the default unchecked context.
            int hash = 31;
            int result = 1;
            result = hash * result
                + ((this.name == null) ? 0 : this.name.GetHashCode());
            result = hash * result
                + ((this.macro == null) ? 0 : this.macro.GetHashCode());
            foreach (String parent in parents) {
                result = hash * result
                + ((parent == null) ? 0 : parent.GetHashCode());
            }
            foreach (String permission in permissions) {
                result = hash * result
                        + ((permission == null) ? 0 : permission.GetHashCode());
            }

            return result;
        }

        /// <summary>
        /// Main method to turn the passed comma separated string into a list of permissions.
        /// </summary>
        /// <param name="permissions">Comma separated permissions</param>
        public void SetPermissions(String permissions) {

            // Entries are trimmed, blank ones are dropped and duplicates are kept, so "a, ,b,a"
            // gives [a, b, a].
            foreach (String pInput in permissions.Split(',')) {
                String p = pInput.Trim();
                if (p.Length > 0) { 
                    this.permissions.AddLast(p);
                }
            }
        }
    }
}
