/*
 * Describes a screen by id, code, name, owning module and type, with its claim list; the strings
 * start empty, but ScreenClaims starts null until assigned.
 */
using System.Collections.Generic;
using SoldaRa.Shared.ResponseDto;

namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ScreenViewModel
    {
        public int Id { get; set; }
        public string ScreenCode { get; set; } = string.Empty;
        public string ScreenName { get; set; } = string.Empty;
        public string ModuleCode { get; set; } = string.Empty;
        public byte ScreenTypeId { get; set; }
        public List<ScreenClaimDto> ScreenClaims { get; set; }
    }
}
