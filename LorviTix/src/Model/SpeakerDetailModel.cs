namespace LorviTix.Model
{
    public class SpeakerDetailModel : ProfilePageModelBase<SpeakersModel>
    {
        /// <summary>
        /// Agenda items and sessions list their speakers by this id.
        /// </summary>
        public int SpeakerId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Title { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string MobilePhone { get; set; }

        public string Bio { get; set; }

        public string CompanyWebsite { get; set; }

        public string LinkedIn { get; set; }

        public string Facebook { get; set; }

        public string Twitter { get; set; }

        public string Instagram { get; set; }

        /// <summary>
        /// This user's rating of the speaker, 0 when not rated.
        /// </summary>
        public float ItemRating { get; set; }

        public override string ProfileName => $"{FirstName} {LastName}".Trim();
    }
}
