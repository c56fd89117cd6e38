/*
 * Same properties as CircleOnBoardModel: view title, description, image URL, favorite flag and
 * skip-button visibility.
 */
namespace Garsania.Models.OtherModels
{
    public class OnBoardModel
    {
        public string ViewTitle { get; set; }
        public string ViewDescription { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFavorite { get; set; }
        public bool BtnSkip_Visibility { get; set; }

}
}
