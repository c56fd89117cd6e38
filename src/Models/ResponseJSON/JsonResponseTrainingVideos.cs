/*
 * Describes the training video reply as a tree. JsonResponseTrainingVideos holds an integer status
 * code and a list of VideosDataList topics. Each topic holds its VideoDetails and its
 * LearningQuizModel questions, and each video holds its assigned employees and its comments
 * (VideoCommentsModel). Unlike the training category reply, responseCode here is an int, so it
 * must arrive as a number.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
   public class JsonResponseTrainingVideos
    {
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<VideosDataList> dataList { get; set; }
       

    }
    public class VideosDataList
    {
        public string TopicName { get; set; }
        public string Id { get; set; }
        public List<VideoDetails> videoDetails { get; set; }
        public List<LearningQuizModel> QuizList { get; set; }
    }

    public class VideoDetails
    {
        public string Id { get; set; }
        public string Duration { get; set; }
        public string VideoDescripton { get; set; }
        public string VideoTitle { get; set; }
        public string YoutubeVideoId { get; set; }
        public string VideoUrl { get; set; }
        public string totalView { get; set; }
        public List<AssignEmployeesList> assignEmployeesList { get; set; }
        
        /// <summary>
        /// The comments use an ObservableCollection, so a bound list refreshes as items are added
        /// or removed.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VideoCommentsModel> commentList { get; set; }
    }

   

    public class AssignEmployeesList
    {
        public string EmployeesName { get; set; }
        
    }

    public class VideoCommentsModel
    {
        public string Comment { get; set; }
        public string CommentBy { get; set; }
        public string CommentOn { get; set; }
        public string comment { get; set; }
        public string playerVideoId { get; set; }
        public string uuid { get; set; }
        public string clientLocationId { get; set; }
    }

    public class LearningQuizModel
    {
        public string QuizQuestion { get; set; }
        public string QuizOptionTwo { get; set; }
        public string QuizOptionThree { get; set; }
        public string QuizOptionOne { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Answer is a plain string stored next to the four option strings, and nothing here ties
        /// it to one of them.
        /// </summary>
        public string Answer { get; set; }
        public string QuizOptionFour { get; set; }
    }
}
