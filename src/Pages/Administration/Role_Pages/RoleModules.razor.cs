using EldeLin.Blazor.Shared.Pages.Role_Pages;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Role_Pages
{
    [Layout(typeof(RoleDetails))]
    [Route("/BO/Role/{Id:int}/Modules")]
    public partial class RoleModules: RoleModulesbase
    {

    }
}
