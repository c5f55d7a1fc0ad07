namespace LACModel
{
    /// <summary>
    /// Kind of cabinet selection published as MappingVM.GroupSelectStatus; a positive status is
    /// the number of EQ groups in the selection instead.
    /// </summary>
    public enum GroupSelectType
    {
        /// <summary>
        /// Nothing or a single cabinet selected.
        /// </summary>
        NoSelection = 0
    }
}
