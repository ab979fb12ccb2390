using Jalrinix.SopWork.WorkFlows;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Volo.Abp.Data;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public static class SetTakePhotoExtensions
    {
        /// <summary>
        /// Marks floor(works count × PhotoFrequency) distinct works, at most all of them, as needing
        /// a photo. For example, 7 works at 0.3 gives floor(2.1) = 2.
        /// </summary>
        public static WorkTaskResult SetIsNeedTakePhoto(this WorkTaskResult result, WorkFlowModel workFlow)
        {
            // A missing property defaults to "0", so no work is marked. The stored value is parsed
            // with the invariant culture, whatever the current one.
            var photoFreq = float.Parse(workFlow.GetProperty<string>("PhotoFrequency", "0"), CultureInfo.InvariantCulture);
            var number = Math.Min(result.Works.Count, (int)Math.Floor(result.Works.Count * photoFreq));

            Random random = new Random();
            List<int> indexList = new List<int>();
            for (int j = 0; j < number; j++)
            {
                int index = random.Next(result.Works.Count);
                // Redraws until an unused index comes up, so each drawn index is marked only once.
                while (indexList.Contains(index))
                {
                    index = random.Next(result.Works.Count);

                }
                result.Works.ElementAtOrDefault(index).IsNeedTakePhoto = true;
                indexList.AddIfNotContains(index);
            }

            return result;
        }
    }
}
