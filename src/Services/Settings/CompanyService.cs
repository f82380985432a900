namespace GaldaTra.Common.Services.Settings;

/// <summary>
/// Company settings client for the administration screens, which add the calls they make.
/// </summary>
public class CompanyService
{
}
