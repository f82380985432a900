/*
 * Support agent profile with level and level-role ids and their names, a disabled flag, and a
 * ratings list that starts empty.
 */
using System.Collections.Generic;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportAgentView
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public string UserName { get; set; } = string.Empty ;
        public string UserEmail { get; set; } = string.Empty;
        public byte LevelId { get; set; }
        public string? LevelName { get; set; }
        public string? LevelForignName { get; set; }
        public byte LevelRoleId { get; set; }
        public string? LevelRoleName { get; set; }
        public string? LevelroleForeignName { get; set; }
        public bool IsDisabled { get; set; }

        public List<SupportAgentRatingView> SupportAgentRatings { get; set; } = new List<SupportAgentRatingView>() ;

        /// <summary>
        /// Shallow copy: SupportAgentRatings is the same list object, so adding or editing ratings
        /// through the copy also changes the original.
        /// </summary>
        public SupportAgentView Clone() => (SupportAgentView)MemberwiseClone();
    }
}
