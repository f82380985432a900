/*
 * Per-claim permission flags. ClaimsSummary wraps a list of ClaimTypeDto entries and an
 * all-permissions flag; Types starts empty, never null.
 */
using System.Collections.Generic;

namespace GaldaTra.Common.ViewModels.ResponseDto;

public   class ClaimsSummary
{
    public bool HasAllPerms { get; set; }
    public List<ClaimTypeDto> Types { get; set; } = new();
}

public class ClaimTypeDto
{
    public byte Id { get; set; }
    public string ClaimName { get; set; }= string.Empty;
    public bool HasPerm {  get; set; }
    public string ToolTip {  get; set; } = string.Empty;
}
