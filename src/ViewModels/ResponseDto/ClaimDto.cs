namespace GaldaTra.Common.ViewModels.ResponseDto;

public class ClaimDto
{
}
