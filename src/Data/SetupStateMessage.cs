namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    public class SetupStateMessage
    {
        public string NameState { get; set; }
        public string Message { get; set; }
        public string ErrorDetail { get; set; }
        public bool IsError { get; set; }
        /// <summary>
        /// The form neither lists the message nor moves the bar.
        /// </summary>
        public bool IgnorePercentage { get; set; }
        public bool ForceMaxPercentage { get; set; }
        public int PercentageComplete { get; set; }
    }
}
