namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// The piece of equipment a prescription is for.
    /// </summary>
    public class Equipment
    {
        /// <summary>
        /// Serial number of the equipment.
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
