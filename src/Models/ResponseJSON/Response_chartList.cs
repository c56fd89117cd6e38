/*
 * Chart data for a care receiver: vital sign history with alert limits, and wellness entries with
 * mood and pain by body part.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_GetVitalsHistory
    {
        /// <summary>
        /// The alert limits are strings; comparing a reading against them needs both parsed, since
        /// as text "90" sorts after "120".
        /// </summary>
        public string CreateAlertAtBPDia { get; set; }
        public string CreateAlertAtBPSys { get; set; }
        public string CreateAlertWhenPulseLessThan { get; set; }

        public string CreateAlertWhenPulseGreterThan { get; set; }
        public string CreateAlertAtWeightLessThan { get; set; }
        public string CreateAlertAtWeightGreaterThan { get; set; }
        public string CreateAlertWhenRespirationGreaterthan { get; set; }
        public string CreateAlertWhenRespirationLessthan { get; set; }
        public string CreateAlertWhenBloodSugarGreterThan { get; set; }
        public string CreateAlertWhenBloodSugarLessThan { get; set; }

        public string CreateAlertWhenTemperatureLessThan { get; set; }
        public string CreateAlertWhenTemperatureGreaterThan { get; set; }

        /// <summary>
        /// The limits appear once at this level, while readings repeat per entry in shiftVitals.
        /// </summary>
        public Res_ShiftVitals[] shiftVitals { get; set; }
    }
    public class Res_ShiftVitals
    {
        /// <summary>
        /// Each reading, including the blood pressure pair, is a string and may be null when not
        /// set.
        /// </summary>
        public string highBloodPressure { get; set; }
        public string lowBloodPressure { get; set; }
        public string appointmentId { get; set; }
        public string weight { get; set; }
        public string BloodGluocse { get; set; }
        public string respiration { get; set; }
        public string pulse { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string endTime { get; set; }
        public string startTime { get; set; }
        public string temperature { get; set; }
        public string CreatedOn { get; set; }

    }

    public class Res_GetWellnessHistory
    {
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string createdBy { get; set; }
        public string meal { get; set; }
        public string overAllMood { get; set; }
        public string sleepQuality { get; set; }
        public string hydration { get; set; }
        public string createOn { get; set; }
        /// <summary>
        /// moodList holds several mood strings beside the single overAllMood value.
        /// </summary>
        public string[] moodList { get; set; }
        /// <summary>
        /// Date is a string and Data is an int that defaults to 0 when not set.
        /// </summary>
        public string Date { get; set; }
        public int Data { get; set; }
        /// <summary>
        /// Each wellness entry holds its own pain array.
        /// </summary>
        public Res_GetPainHistory[] painList { get; set; }
    }

    public class Res_GetPainHistory
    {
        /// <summary>
        /// Body parts that come in pairs have two fields, suffixed L and R; chest and back have one
        /// field each. All are strings.
        /// </summary>
        public string shoulderL { get; set; }
        public string shoulderR { get; set; }
        public string clientLocationId { get; set; }
        public string activityPainId { get; set; }
        public string createdOn { get; set; }
        public string elbowL { get; set; }
        public string elbowR { get; set; }
        public string chest { get; set; }
        public string handL { get; set; }
        public string handR { get; set; }
        public string kneeL { get; set; }
        public string kneeR { get; set; }
        public string footL { get; set; }
        public string footR { get; set; }
        public string back { get; set; }
        public string hipL { get; set; }
        public string hipR { get; set; }
    }
}
