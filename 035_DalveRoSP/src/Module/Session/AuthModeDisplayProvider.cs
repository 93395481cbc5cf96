/*
 * Supplies the authentication-mode choices as localized name and AuthMode value pairs for a combo
 * box.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Module.Session
{
	internal sealed class AuthModeDisplayProvider
	{
		private readonly IL10NService fL10NService;

		public AuthModeDisplayProvider(IL10NService service)
		{
			fL10NService = service;
		}

		/// <summary>
		/// An iterator, so the localized names are looked up on each enumeration.
		/// </summary>
		public IEnumerable<object> Source
		{
			get { 
				yield return new
				{
					DisplayName = fL10NService[NlsKey.WcmAuth], Value = AuthMode.Wcm
				};

				yield return new
				{				
					DisplayName = fL10NService[NlsKey.FormAuth], Value = AuthMode.Form
				};
			}
		}
	}
}
