/*
 * Stores objects as JSON strings in Xamarin.Forms Application.Current.Properties, keyed by name.
 * Loading returns default(T) when the key is missing or deserialization throws, and reports the
 * error through App.ReportError. Saving replaces or adds the entry and then schedules
 * SavePropertiesAsync on the main thread.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace LorviTix.Data
{
	public class LocalStorage : ILocalStorage
	{
		public T LoadObject<T>(string name)
		{
			T storedObject = default(T);
			
			if (Application.Current.Properties.ContainsKey(name))
			{
				try
				{
					storedObject = JsonConvert.DeserializeObject<T>(Application.Current.Properties[name] as string);
				}
				catch (Exception exc)
				{
					App.ReportError(exc, false, "LocalStorage.LoadObject()", "Object Name: " + name);
				}
			}

			return storedObject;
		}

		public void SaveObject<T>(string name, object model)
		{
			try
			{
				var encodedModel = JsonConvert.SerializeObject(model);

				if (Application.Current.Properties.ContainsKey(name))
				{
					Application.Current.Properties[name] = encodedModel;
				}
				else
				{
					Application.Current.Properties.Add(name, encodedModel);
				}

				// The in-memory dictionary is already updated at this point. The write to disk is
				// queued and not awaited, so this method returns before it finishes.
				Device.BeginInvokeOnMainThread(() =>
				{
					Application.Current.SavePropertiesAsync();
				});
			}
			catch (Exception exc)
			{
				App.ReportError(exc, false, "LocalStorage.SaveObject()", "Object Name: " + name);
			}
		}
	}
}
