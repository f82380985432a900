/*
 * Editable row linking a user to a machine. Each new instance gets a fresh random TempKey, so rows
 * stay distinct even while Userid and MachineId are unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.ResponseDto
{
   public class UserMachineView
    {
        public System.Guid TempKey { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Nullable, so [Required] fails when no user is chosen instead of passing with 0;
        /// MachineId works the same way.
        /// </summary>
        [Required]
        public int? Userid { get; set; }
        public string UserName { get; set; } = string.Empty;


        [Required]
        public int? MachineId { get; set; }

        public string Email { get; set; } = string.Empty;

        public bool IsNew {  get; set; }

        public bool IsPosUser { get; set; }

        public string? MachineName { get; set; }

        public string? MachineRemarks { get; set; }

    }
}
