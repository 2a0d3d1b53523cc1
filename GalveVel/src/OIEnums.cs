namespace GalveVel
{
    //Enums
    public enum ViewStyles
    {
        /// <summary>
        /// The second member's spelling is referenced by name elsewhere, so renaming it needs every
        /// use updated.
        /// </summary>
        ViewStyleFolder,
        ViewSytleCases
    };
    /// <summary>
    /// Combines the sort key (name or date) with the direction in one value.
    /// </summary>
    public enum SortByTags
    {
        SortNameAscending,
        SortNameDescending,
        SortDateAscending,
        SortDateDescending   
    };
    public enum ListViewTypes
    {
        /// <summary>
        /// For supporting File management view - Used by OIFileStatsControl.xaml control
        /// <para>
        /// Advantage of showing Slide along with Label is that any slide can be exported 
        /// and the exported slide identify can be traced back to the source slide. 
        /// In OIWorkspace.xaml page, the control is configured according to this principle.
        /// </para>
        /// </summary>
        ViewSlideAndLabel,

        /// <summary>
        /// For supporting export of case level slides - Used by OIMultipleCaseSlidesSelectionControl.xaml control  
        /// </summary>
        ViewSlide,

        /// <summary>
        /// For supporting File Preview operations - Used by OIMultipleCaseScanPreviewControl.xaml control
        /// </summary>
        ViewScanPreview
    };
    /// <summary>
    /// The four file operations the file management view can apply to the selected slides.
    /// </summary>
    public enum FileOpsActions
    {        
        FileOpCopy,
        FileOpMove,
        FileOpConvert,
        FileOpDelete           
    };
    public enum ExportActions
    {
        ExportCurrentScan,
        ExportCaseScans
    };
    /// <summary>
    /// Chooses whether converted output goes to the workspace directory or to a directory the user
    /// picks.
    /// </summary>
    public enum ConverterOutputDirectory
    { 
        WorkspaceDirectory,
        CustomDirectory
    };
}
