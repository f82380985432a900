/*
 * A user's menu node; UserMenus holds child nodes, so nodes form a tree that Clone copies in full.
 */
using System.Collections.Generic;
using System.Linq;

namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class UserMenuViewModel
    {
        public int Id { get; set; }
        public string LangCode { get; set; }
        public string MenuName { get; set; }
        public int? ParentId { get; set; }
        public string IconCss { get; set; }
        public string MenuPath { get; set; }
        public string ModuleCode { get; set; }
        public byte? Ordinal { get; set; }
        public List<UserMenuViewModel> UserMenus { get; set; }
        public UserMenuViewModel Clone()
        {
            var clone = (UserMenuViewModel)MemberwiseClone();
            // MemberwiseClone shares the child list, so each child is cloned recursively into a
            // new list; a null list stays null on the copy.
            if (UserMenus != null)
            {
                clone.UserMenus = UserMenus.Select(um => um.Clone()).ToList();
            }
            return clone;
        }
    }
}
