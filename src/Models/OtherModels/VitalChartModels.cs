/*
 * Plain data shapes for vital-sign chart points, each pairing one reading with a Date string;
 * VitalChartModels wraps a list of weight points.
 */
using System;
using System.Collections.Generic;

namespace Garsania.Models.OtherModels
{
   public class VitalChartModels
    {
        List<Weight_ChartModel> WeightSeries = new List<Weight_ChartModel>();

        public VitalChartModels()
        {
        }

        /// <summary>
        /// Stores the caller's list reference, so later changes to that list show here; a null
        /// argument replaces the empty default list.
        /// </summary>
        public VitalChartModels(List<Weight_ChartModel> weightSeries)
        {
            WeightSeries = weightSeries;
        }
    }

    public class Weight_ChartModel
    {
        public Double Weight { get; set; }
        public string Date { get; set; }
    }

    public class BP_ChartModel
    {
        /// <summary>
        /// These readings are whole numbers, unlike Weight and Temp, which are Double.
        /// </summary>
        public int HighBP { get; set; }
        public int LowBP { get; set; }
        public string Date { get; set; }

    }

    public class Temp_ChartModel
    {
        public Double Temp { get; set; }
        public string Date { get; set; }

    }

    public class Pulse_ChartModel
    {
        public int Pulse { get; set; }
        public string Date { get; set; }

    }

    public class Glucose_ChartModel
    {
        public int Glucose { get; set; }
        public string Date { get; set; }

    }

    public class Resp_ChartModel
    {
        public int Respiration { get; set; }
        public string Date { get; set; }


    }
}
