/*
 * Holds what a database info dialog shows about one ground motion database client: its name and
 * website, which are read from the client on every access, plus image and reference pairs that are
 * copied once into observable collections and an image key the user can select.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DeepSoilProject.ViewModels;
public partial class DatabaseInfoVM : DialogViewModelBase
{
	public override string DefaultTitle => "Database Info";

    private readonly IGroundMotionDatabaseClient _databaseClient;

    public DatabaseInfoVM(IGroundMotionDatabaseClient client)
    {
        _databaseClient = client;
        DatabaseImages = new ObservableCollection<KeyValuePair<string,string>>(client.Images);
        // On an empty image list FirstOrDefault gives a default pair whose Key is null, so the key
        // falls back to an empty string.
        SelectedImageKey = DatabaseImages.FirstOrDefault().Key ?? string.Empty;
        ReferenceURLs = new ObservableCollection<KeyValuePair<string,string>>(client.References);
    }
    
    public string DatabaseName => _databaseClient.Name;

    public string DatabaseWebsite => _databaseClient.HomeSiteURL;

    /// <summary>
    /// Image keys and corresponding filepath/uri to the image. Embedded uris can be found <see href="https://github.com/windows-toolkit/WindowsCommunityToolkit/wiki/Referencing-Local-Assets#referencing-assets-in-class-libraries">here</see>
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<KeyValuePair<string, string>> databaseImages;
    [ObservableProperty]
    private string selectedImageKey;
    [ObservableProperty]
    private ObservableCollection<KeyValuePair<string, string>> referenceURLs;
}
