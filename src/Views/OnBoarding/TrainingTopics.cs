/*
 * Hold a training-topics response: a numeric code, a message and a list of topics, each with a
 * name and a string Id.
 */
using System.Collections.Generic;

namespace Garsania.Views.OnBoarding
{
    public class TrainingCategories
    {
        public int responseCode { get; set; }

        public string responseMessage { get; set; }

        public List<TrainingDataList> dataList { get; set; }
       
    }

    public class TrainingDataList
    {
        public string TopicName { get; set; }

        public string Id { get; set; }
    }
}
