/*
 * Keeps an in-memory list of barcode and amount pairs and writes the whole list to
 * App.AppSettings.LabelStack after every add, remove or clear, so the stored copy follows each
 * change. Each instance gets a new Guid when it is constructed.
 */
using System;
using System.Collections.Generic;

namespace LabelPrinter.Models
{
    public class LabelPrintingModel
    {
        public List<ScannedArticleModel> LabelStackItems = new List<ScannedArticleModel>();

        public LabelPrintingModel()
        {
            LabelStackId = Guid.NewGuid();
        }

        public Guid LabelStackId { get; set; }

        public void Add(string barcode, int amount)
        {
            LabelStackItems.Add(new ScannedArticleModel { Barcode = barcode, Amount = amount });
            App.AppSettings.LabelStack = LabelStackItems;
        }

        public void Remove(ScannedArticleModel item)
        {
            // If the item is not in the list, nothing is removed, but the list is still written
            // back to the settings.
            LabelStackItems.Remove(item);
            App.AppSettings.LabelStack = LabelStackItems;
        }

        public void Clear()
        {
            LabelStackItems.Clear();
            App.AppSettings.LabelStack = LabelStackItems;
        }
    }
}
