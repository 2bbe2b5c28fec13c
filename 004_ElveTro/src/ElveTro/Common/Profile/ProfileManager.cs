/*
 * Manages save data on disk: one main settings file plus one named .profile file per player
 * profile in a PROFILES folder. OnInit builds the paths, collects every concrete IMainData and
 * IProfileData type by reflection, loads or recreates the main profile, then loads the profile
 * named in the SELECTED_PROFILE PlayerPrefs key. Static members go through the lazily created
 * instance. Writes are queued through SerializeAndSaveAsync on the thread pool, and an unreadable
 * profile is replaced by its backup, deleted, or swapped for another profile.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Common.Helpers;
using ElveTro.Gameplay;

namespace ElveTro.Common.Profile
{
  public class ProfileManager : SingleObjectDontDestroy<ProfileManager>, IManager
  {
    public static bool IsLoadFormScene;

    public string ObjectId => "ProfileManager";
    /// <summary>
    /// Set in OnInit; static members such as GetProfileNames and IsProfileExist read these without
    /// touching instance, so OnInit must have run first.
    /// </summary>
    private static string MAIN_SETTINGS_PATH;
    private static string PROFILES_PATH;
    private static string PROFILE_PATH;

    private const int MAIN_PROFILE_VERSION_SURVEY = 3;
    /// <summary>
    /// Written into every new main profile; in Load, a main profile with any other version wipes
    /// the whole save folder.
    /// </summary>
    private const int MAIN_PROFILE_VERSION = 3;
    private MainProfile mainProfile;
    private Profile currentProfile;

    /// <summary>
    /// One default-constructed object of each type makes up a new profile or main profile, so each
    /// type needs a public parameterless constructor.
    /// </summary>
    private List<Type> profileTypes;
    private List<Type> mainTypes;

    /// <summary>
    /// LocalApplicationData with Low appended, so on Windows AppData\Local becomes
    /// AppData\LocalLow, then a fixed folder name and the product name with colons removed, e.g.
    /// A:B gives AB. It is created whenever it is read and missing.
    /// </summary>
    public static string Saves_Path
    {
      get
      {
        string productName = Application.productName.Replace(":", "");
        string localSaves = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "Low";
        string path = Path.Combine(localSaves, Path.Combine("solroZo", productName));
        if(!Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }

        return path;
      }
    }

    protected override void OnInit()
    {
      PROFILES_PATH = Path.Combine(Saves_Path, "PROFILES");
      if(!Directory.Exists(PROFILES_PATH))
      {
        Directory.CreateDirectory(PROFILES_PATH);
      }

      // Kept as a format string; every lookup fills {0} with the profile name through
      // string.Format.
      PROFILE_PATH = Path.Combine(Saves_Path, "PROFILES/{0}.profile");
      MAIN_SETTINGS_PATH = Path.Combine(Saves_Path, "GameSettings.profile");

      profileTypes = InterfaceHelper.GetChildTypesByInterface<IProfileData>().ToList();
      mainTypes = InterfaceHelper.GetChildTypesByInterface<IMainData>().ToList();
      // Load runs last because it needs the paths and mainTypes set above.
      Load();
    }

    private void Load()
    {
      // Every failure below, whether a missing file, empty text, bad JSON or a read error, ends
      // with a fresh main profile written to disk.
      if(File.Exists(MAIN_SETTINGS_PATH))
      {
        try
        {
          string data = File.ReadAllText(MAIN_SETTINGS_PATH);
          if(!string.IsNullOrEmpty(data))
          {
            mainProfile = Deserialize(data);
            if(mainProfile == null)
            {
              CreateNewMainProfile();
            }
            else if(mainProfile.version != MAIN_PROFILE_VERSION)
            {
              // A version mismatch deletes the entire save folder, player profiles included,
              // recreates PROFILES and clears the stored selection so no stale profile is loaded.
              try
              {
                Directory.Delete(Saves_Path, true);
              }
              catch { }
              Directory.CreateDirectory(PROFILES_PATH);
              PlayerPrefs.DeleteKey("SELECTED_PROFILE");

              CreateNewMainProfile();
            }
          }
          else
            CreateNewMainProfile();
        }
        catch
        {
          CreateNewMainProfile();
        }
      }
      else
        CreateNewMainProfile();

      // NONE marks no selection; Load(string) then leaves currentProfile null and the player
      // counts as a guest.
      string profileName = PlayerPrefs.GetString("SELECTED_PROFILE", "NONE");
      Load(profileName);
    }

    private void Load(string profileName)
    {
      if(profileName != "NONE")
      {
        string path = string.Format(PROFILE_PATH, profileName);
        // A selected name with no file is removed, which selects the first profile left on disk,
        // or throws ProfilesNotFoundException when none are left.
        if(File.Exists(path))
        {
          try
          {
            string data = File.ReadAllText(path);
            currentProfile = Deserialize(data, profileName);
            // Null means the file could not be parsed and had no backup; the first profile file
            // listed is selected instead.
            if(currentProfile == null)
            {
              SelectAnyProfile();
            }
          }
          catch(Exception ex)
          {
            Debug.LogError("Не удалось загрузить существующий профиль! " + ex.Message);
            try
            {
              RemoveProfile(profileName);
            }
            catch(Exception e)
            {
              Debug.LogError("Не удалось удалить профиль! " + e);
            }
          }
        }
        else
          RemoveProfile(profileName);
      }
    }

    /// <summary>
    /// Reading HasProfile or SelectedProfileName during play creates the manager if it does not
    /// exist yet.
    /// </summary>
    public static bool HasProfile => instance.currentProfile != null;

    public static string SelectedProfileName
    {
      get
      {
        if(HasProfile)
          return instance.currentProfile.ProfileName;
        // Guest is reported whenever no profile is loaded.
        return "Guest";
      }
    }

    /// <summary>
    /// Built from a default object of every IMainData type and saved at once, overwriting any
    /// existing main settings file.
    /// </summary>
    private void CreateNewMainProfile()
    {
      List<IMainData> dataList = new List<IMainData>();

      foreach(Type type in mainTypes)
      {
        dataList.Add((IMainData)Activator.CreateInstance(type));
      }
      mainProfile = new MainProfile(dataList);
      mainProfile.version = MAIN_PROFILE_VERSION;
      _Save();
    }

    public static void CreateNewProfile(string name)
    {
      // The name becomes the file name; if a file by that name exists,
      // ProfileAlreadyExistException is thrown before anything changes.
      if(IsProfileExist(name))
      {
        throw new ProfileAlreadyExistException(name);
      }
      else
      {
        List<IProfileData> dataList = new List<IProfileData>();

        foreach(Type type in instance.profileTypes)
        {
          dataList.Add((IProfileData)Activator.CreateInstance(type));
        }
        // This first Save writes the outgoing profile under the old selected name before
        // currentProfile is replaced.
        Save();
        instance.currentProfile = new Profile(name, dataList);

        instance.currentProfile.GetProfileData<GameplayProfileData>().levelComplexity = LevelComplexity.Normal;
        // The selection is stored before the second Save so the new profile is written to the file
        // bearing its own name.
        PlayerPrefs.SetString("SELECTED_PROFILE", name);
        Save();

        // The new profile's file may not be written yet: it is counted by name.
        int count = GetProfileNames().Count(x => x != name) + 1;
        // The payload counts all profiles including the new one; with two other profile files it
        // is 3.
        EM.Trigger(ProfileEventTypes.ProfileCreated, count);
        EM.Trigger(ProfileEventTypes.ProfileChanged);
      }
    }

    public static void SetProfile(string profileName)
    {
      instance._SetProfile(profileName);
    }

    /// <summary>
    /// ProfileChanged fires only after the load has run and the selection has been stored.
    /// </summary>
    public void _SetProfile(string profileName)
    {
      Load(profileName);
      PlayerPrefs.SetString("SELECTED_PROFILE", profileName);
      EM.Trigger(ProfileEventTypes.ProfileChanged);
    }

    /// <summary>
    /// Requires a loaded profile, since it reads currentProfile.ProfileName.
    /// </summary>
    public static void RemoveProfile()
    {
      RemoveProfile(instance.currentProfile.ProfileName);
    }

    /// <summary>
    /// Deletes the file if present, clears the current profile and selects the first remaining one;
    /// with no files left, SelectAnyProfile throws ProfilesNotFoundException.
    /// </summary>
    public static void RemoveProfile(string profileName)
    {
      string path = string.Format(PROFILE_PATH, profileName);
      if(File.Exists(path))
      {
        File.Delete(path);
      }

      instance.currentProfile = null;
      instance.SelectAnyProfile();
    }

    private void SelectAnyProfile()
    {
      string[] profilesNames = GetProfileNames();
      if(profilesNames.Length == 0)
        throw new ProfilesNotFoundException();

      // Directory.GetFiles gives no guaranteed order, so "first" is whatever the file system lists
      // first.
      _SetProfile(profilesNames.FirstOrDefault());
    }

    public static void Save()
    {
      instance._Save();
    }

    /// <summary>
    /// Both writes are queued and return before the files are written; nothing is written for a
    /// guest, and the profile file name comes from SELECTED_PROFILE, not from
    /// currentProfile.ProfileName.
    /// </summary>
    private void _Save()
    {
      if(mainProfile != null)
      {
        new SerializeAndSaveAsync(mainProfile, MAIN_SETTINGS_PATH).Save();
      }

      if(currentProfile != null)
      {
        string profileName = PlayerPrefs.GetString("SELECTED_PROFILE", "NONE");
        if(profileName != "NONE")
        {
          string path = string.Format(PROFILE_PATH, profileName);

          if(!Directory.Exists(PROFILES_PATH))
          {
            Directory.CreateDirectory(PROFILES_PATH);
          }

          new SerializeAndSaveAsync(currentProfile, path).Save();
        }
      }
    }

    public static T GetMainData<T>() where T : class, IMainData
    {
      // In play mode a missing main profile throws ApplicationException; in edit mode null is
      // returned. GetProfileData below behaves the same way.
      if(instance.mainProfile == null)
      {
        if(Application.isPlaying)
          throw new ApplicationException("Главный игровой профиль не загружен! Создайте новый профиль в главном меню!");
        else
          return null;
      }

      return instance.mainProfile.GetData<T>();
    }

    public static T GetProfileData<T>() where T : class, IProfileData
    {
      if(instance.currentProfile == null)
      {
        if(Application.isPlaying)
          throw new ApplicationException("Отсутствует игровой профиль, необходимо его создать в главном меню!");
        else
          return null;
      }

      return instance.currentProfile.GetProfileData<T>();
    }

    public static string[] GetProfileNames()
    {
      // Backup files end in .profile_backup and do not match this pattern; an empty folder gives
      // an empty array.
      string[] files = Directory.GetFiles(PROFILES_PATH, "*.profile");
      if(files == null)
        return null;

      if(files.Length == 0)
        return files;

      string[] names = new string[files.Length];
      for(int i = 0; i < names.Length; i++)
      {
        names[i] = Path.GetFileNameWithoutExtension(files[i]);
      }
      return names;
    }

    /// <summary>
    /// Parses every profile file and skips broken ones, though Deserialize may first restore a
    /// backup or delete the file.
    /// </summary>
    public static Profile[] GetProfiles()
    {
      string[] filesPaths = Directory.GetFiles(PROFILES_PATH, "*.profile");
      List<Profile> profiles = new List<Profile>();

      foreach(string item in filesPaths)
      {
        string data = File.ReadAllText(item);
        try
        {
          Profile profile = Deserialize(data, Path.GetFileNameWithoutExtension(item));
          if(profile != null)
            profiles.Add(profile);
        }
        catch { }
      }
      return profiles.ToArray();
    }

    /// <summary>
    /// Only the file counts, so a profile whose first save is still queued is treated as absent.
    /// </summary>
    private static bool IsProfileExist(string profileName)
    {
      if(File.Exists(string.Format(PROFILE_PATH, profileName)))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// On a parse error, a leftover _backup file, which exists only if a SerializeAndSaveAsync
    /// write did not finish, replaces the broken file and is parsed again. The recursion stops
    /// because the backup is deleted before the retry. Without a backup, the profile is removed,
    /// the error is logged and null is returned.
    /// </summary>
    private static Profile Deserialize(string data, string profileName)
    {
      try
      {
        JsonSerializerSettings settings = new JsonSerializerSettings
        {
          TypeNameHandling = TypeNameHandling.Auto
        };

        return JsonConvert.DeserializeObject<Profile>(data, settings);
      }
      catch(Exception ex)
      {
        string path = string.Format(PROFILE_PATH, profileName);
        if(File.Exists(path + "_backup"))
        {
          File.Copy(path + "_backup", path, true);
          File.Delete(path + "_backup");
          return Deserialize(File.ReadAllText(path), profileName);
        }
        else
        {
          try
          {
            RemoveProfile(profileName);
          }
          catch { }
        }
        Debug.LogError("Профиль сломан! " + ex);
        return null;
      }
    }

    /// <summary>
    /// Returns null on any parse error, which makes Load create a fresh main profile; main settings
    /// get no backup restore here.
    /// </summary>
    private static MainProfile Deserialize(string data)
    {
      try
      {
        JsonSerializerSettings settings = new JsonSerializerSettings
        {
          TypeNameHandling = TypeNameHandling.Auto
        };

        return JsonConvert.DeserializeObject<MainProfile>(data, settings);
      }
      catch(Exception ex)
      {
        Debug.LogError("Данные главного профиля сломаны! " + ex);
        return null;
      }
    }

    private void OnApplicationQuit()
    {
      // Queues writes of both the main and the selected profile files on quit.
      Save();
    }
  }
}
