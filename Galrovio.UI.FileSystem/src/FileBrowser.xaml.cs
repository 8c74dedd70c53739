namespace Braletor.Galrovio.UI.FileSystem
{
	/// <summary>
	/// The plain view of <see cref="BaseFileBrowser" />; it lists the items and binds the breadcrumb, the operations and the paging.
	/// </summary>
	public partial class FileBrowser : BaseFileBrowser
	{
		public FileBrowser()
		{
			InitializeComponent();
		}
	}
}
