/*
 * Generic page wrapper holding paging MetaData and items; both start null (default!) until
 * assigned.
 */
using System.Collections.Generic;
using SoldaRa.Shared.ResponseDto;

namespace GaldaTra.Common.ViewModels.ResponseDto
{
    public class PagedList<T> 
    {
        public MetaData MetaData { get; set; } = default!;
        public List<T> List { get; set; } = default!;
    }
}
