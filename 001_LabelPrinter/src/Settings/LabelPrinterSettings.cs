/*
 * Adds two device-local settings to the shared application settings, both kept in
 * Xamarin.Essentials Preferences: the label stack as a JSON string and the barcode types as an
 * int.
 */
using System.Collections.Generic;
using LabelPrinter.Models;
using Newtonsoft.Json;
using PRILALIN.Mobile.Platform.Scanner.Common;
using Xamarin.Essentials;

namespace LabelPrinter.Settings
{
    public class LabelPrinterSettings : MobileApps.Common.Settings.ApplicationSettings
	{
        public List<ScannedArticleModel> LabelStack
        {
            // Deserializes on every read, so each get returns a new list, and changing that list
            // persists nothing until the setter is called. A missing key reads as "[]", which
            // gives an empty list.
            get => JsonConvert.DeserializeObject<List<ScannedArticleModel>>(Preferences.Get(nameof(LabelStack), "[]"));

            // Null is stored as "[]", so the getter returns an empty list rather than null.
            set => Preferences.Set(nameof(LabelStack), value != null ? JsonConvert.SerializeObject(value) : "[]");
        }

        /// <summary>
        /// The barcode types chosen on this device, stored in Preferences like the label stack.
        /// </summary>
        public BarcodeType BarcodesTypes
        {
            // An unset key reads as 0 cast to BarcodeType.
            get => (BarcodeType)Preferences.Get(nameof(BarcodesTypes), 0);

            set => Preferences.Set(nameof(BarcodesTypes), (int)value);
        }
    }
}
