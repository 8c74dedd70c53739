namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Defines predefined commands type
    /// </summary>
    public enum PredefinedCommands
    {
        /// <summary>
        /// Copy command
        /// </summary>
        Copy, 
        
        /// <summary>
        /// Copy to command
        /// </summary>
        CopyTo, 
        
        /// <summary>
        /// Cut command
        /// </summary>
        Cut, 
        
        /// <summary>
        /// Delete command
        /// </summary>
        Delete, 
        
        /// <summary>
        /// Make Directory command
        /// </summary>
        MakeDirectory, 
        
        /// <summary>
        /// Move to command
        /// </summary>
        MoveTo,
        
        /// <summary>
        /// Open directory command
        /// </summary>
        OpenDirectory, 
        
        /// <summary>
        /// Open file command
        /// </summary>
        OpenFile, 
        
        /// <summary>
        /// Paste command
        /// </summary>
        Paste, 
        
        /// <summary>
        /// Place command
        /// </summary>
        Place, 
        
        /// <summary>
        /// Refresh command
        /// </summary>
        Refresh, 
        
        /// <summary>
        /// Rename command
        /// </summary>
        Rename, 
        
        /// <summary>
        /// Search command
        /// </summary>
        Search,

        /// <summary>
        /// View detail command
        /// </summary>
        ViewDetail,

        /// <summary>
        /// Upload directory command
        /// </summary>
        UploadDirectory, 
        
        /// <summary>
        /// Upload file command
        /// </summary>
        UploadFile,
        
        /// <summary>
        /// Navigate to upper directory
        /// </summary>
        NavUp,
        
        /// <summary>
        /// Navigate back to last directory
        /// </summary>
        NavBack,
        
        /// <summary>
        /// Navigate forward to last directory
        /// </summary>
        NavForward,
        
        /// <summary>
        /// Navigate to home directory
        /// </summary>
        NavHome
    }
}
