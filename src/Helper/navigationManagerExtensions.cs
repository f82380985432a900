/*
 * Returns the first host label of the base URI as the subdomain when the host has more than two
 * dot-separated labels, otherwise empty.
 */
using Microsoft.AspNetCore.Components;
using System;

namespace GaldaTra.Common.Helper;
public static class navigationManagerExtensions
{
	public static string GetSubdomain(this NavigationManager navigationManager)
	{
		Uri uri = new Uri(navigationManager.BaseUri);
		string[] hostSegments = uri.Host.Split('.');
		if (hostSegments.Length > 2)
		{
			return hostSegments[0];
		}
		else
		{
			return string.Empty;
		}

	}
}
