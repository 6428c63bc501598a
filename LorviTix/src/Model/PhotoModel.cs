namespace LorviTix.Model
{
    public class PhotoModel : DetailPageModelBase<PhotosModel>
    {
        public int Id { get; set; }

        public string FileName { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Confirmation number of who uploaded the photo.
        /// </summary>
        public string OwnerConfirmationNumber { get; set; }

        /// <summary>
        /// Whether this user likes the photo.
        /// </summary>
        public bool LikedPhoto { get; set; }

        public int SortOrder { get; set; }
    }
}
