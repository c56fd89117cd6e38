/*
 * Describes the training summary reply. JsonResponseTrainingCategory carries a status code, a
 * message and an array of TrainingCategoryList entries. Each entry bundles learning categories
 * (Home_LearningCat), job and message counters held as text, training hour totals held as numbers,
 * and on-premises training records (OnPrimisesTrainingModel).
 */
using System;
using System.Collections.ObjectModel;

namespace Garsania.Models.ResponseJSON
{
    public class JsonResponseTrainingCategory
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public TrainingCategoryList[] dataList { get; set; }
        
    }

    

    public class TrainingCategoryList
    {
        public Home_LearningCat[] categoryList { get; set; }

        public string totalJobs { get; set; }
        public string appliedJobs { get; set; }
        public string totalMessage { get; set; }
        public string drugPrice { get; set; }
        public string healthInsurance { get; set; }

        /// <summary>
        /// The hour totals are doubles and can be used in arithmetic directly, while the counters
        /// above are text that a caller must parse first.
        /// </summary>
        public double trainedHrs { get; set; }
        public double trainingTotalHrs { get; set; }
        public string trainingStartDate { get; set; }
        public string trainingEndDate { get; set; }
        public double  OnPrimisesTrainingMinuts { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications when items are added or removed, so a
        /// view bound to this list updates without being rebound.
        /// </summary>
        public ObservableCollection<OnPrimisesTrainingModel> OnPrimisesTrainingList { get; set; }
    }

    public class Home_LearningCat
    {
        public string TopicName { get; set; }
        public string Id { get; set; }
        public string ImageUrl { get; set; }
        public string isSelected { get; set; }
        public bool flag { get; set; }
        public string trainingCompletionDate { get; set; }
    }


    public class OnPrimisesTrainingModel
    {
        public string TrainingId { get; set; }
        public string TrainingName { get; set; }

        public DateTime StartDate { get; set; }
        public string StartOn { get; set; }
        public double  OnPrimisesTrainingMinuts { get; set; }
        public string OnPrimisesHours { get; set; }
    }
}
