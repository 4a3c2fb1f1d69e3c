using System;
using System.Collections.Generic;
using UMKBCoreAPI.Api;
using UMKBCoreAPI.Api.Keys;
using UMKBCoreAPI.Interfaces;

namespace NorvoTix
{
	public static class Config
	{
		/// <summary>
		/// Инициализация библиотеки.<br />
		/// Либо должный быть указаны ключи keysUmkb, либо UmkbApi.<br />
		/// Приоритет имеет UmkbApi
		/// </summary>
		/// <param name="keysUmkb">Ключи доступа в ядро УМКБ</param>
		/// <param name="UmkbApi">Реализация IUmkbApiInterface</param>
		/// <param name="UMKBCoreUri">URI сервера ядра (только для варианта с ключами)</param>
		/// <param name="cacheLocalization">Заранее инициализируемые языки (Доступные: "ru", "en", "la")</param>
		/// <returns></returns>
		public static Exception Initialize(MainKeys keysUmkb = null,
			IUmkbApiInterface UmkbApi = null,
			string UMKBCoreUri = "https://core.example/",
			HashSet<string> cacheLocalization = null)
		{
			// Errors are returned, never thrown; null means success.
			try
			{
				if (keysUmkb == null && UmkbApi == null)
				{
					return new Exception("Нужно указать реализацию IUmkbApiInterface или ключи для доступа к ядру");
				}
				// Keys-only path: each of the four required key strings must be non-empty before a
				// client is built from them.
				if (UmkbApi == null)
				{
					if (string.IsNullOrEmpty(keysUmkb.Umkb.GetSemantic)
					    || string.IsNullOrEmpty(keysUmkb.Anj.SearchConceptList)
					    || string.IsNullOrEmpty(keysUmkb.Umkb.GetName)
					    || string.IsNullOrEmpty(keysUmkb.Umkb.GetValue))
					{
						return new Exception("Нужно указать реализацию IUmkbApiInterface или ключи для доступа к ядру");
					}
				}

				if (keysUmkb != null)
				{
					// When both are given, the supplied UmkbApi is kept and the keys are ignored,
					// which gives UmkbApi priority.
					UmkbApi ??= new UmkbApiWeb(keysUmkb, UMKBCoreUri);
				}
				else
				{
					// Only reached when UmkbApi was supplied, so this keyless constructor is never
					// actually called.
					UmkbApi ??= new UmkbApiWeb(UMKBCoreUri);
				}

				Common.CoreApi.UmkbApi = UmkbApi;
				Common.UnitsCalc.Constants.Keys.ConceptList = keysUmkb?.Anj.SearchConceptList;

				// An empty set counts as unspecified and falls back to the three default
				// languages.
				if (cacheLocalization == null || cacheLocalization.Count < 1)
				{
					cacheLocalization = new HashSet<string>
					{
						"ru", "en", "la"
					};
				}

				foreach (var s in cacheLocalization)
				{
					var x = Common.Cache.LocaleInit(s);
					if (x != null)
					{
						// Rethrown so the catch below returns it; languages later in the set are
						// not loaded.
						throw x;
					}
				}

				return null;
			}
			catch (Exception e)
			{
				return e;
			}
		}
	}
}
