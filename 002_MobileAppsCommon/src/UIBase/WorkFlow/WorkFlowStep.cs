using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApps.Common.UIBase.WorkFlow
{
    /// <summary>
    /// One step of a <see cref="WorkFlowNavigation"/>: its views are shown in order when ShallDisplay answers true.
    /// </summary>
    public class WorkFlowStep
    {
        public bool Required { get; set; }

        public Func<Task<bool>> ShallDisplay { get; set; }

        public List<Page> Views { get; } = new List<Page>();
    }
}
