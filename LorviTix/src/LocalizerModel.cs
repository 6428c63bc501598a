/*
 * Localizer items plus their last data update time; Items starts empty.
 */
using System;
using System.Collections.Generic;

namespace LorviTix
{
    public class LocalizerModel
    {
        public DateTime LastDataUpdate { get; set; }

        public List<LocalizerModelItem> Items { get; set; } = new List<LocalizerModelItem>();
    }
}
