/*
 * Keeps the calendar add-on's event and calendar view settings, reading them from an XML file in
 * CalendarConstants.AddOnFolder and writing them back through a precompiled XmlSerializer.
 * LoadEventCalendarSettings first loads EventCalendarResources. It then lets DeserializeMethod
 * fill EventSettings and CalendarSettings from the file, supplies resource defaults for any
 * section still null, and finally copies fixed slider and thumbnail limits from the resources.
 * SaveEventCalendarSettings is static and serializes a whole instance, replacing any earlier file.
 * Both paths rethrow VAException, wrap OutOfMemoryException in VAOutOfMemoryException and swallow
 * every other exception.
 */
using System;
using System.Linq;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Configurations
{
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Xml.Serialization;

    using Selnevel.VeinApp.Common;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.Common.Utilities;
    using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

    /// <summary>
    /// Management class of Event setting and Calendar setting.
    /// </summary>
    public class EventCalendarSettings
    {
        /// <summary>
        /// File name of the settings file
        /// </summary>
        [XmlIgnore]
        private static string settingFileName = "EventCalendarSettings.xml";

        #region properties

        /// <summary>
        /// Gets or sets the instance of the EventSettings
        /// </summary>
        public EventSettings EventSettings { get; set; }

        /// <summary>
        /// Gets or sets the instance of the CalendarSettings
        /// </summary>
        public CalendarSettings CalendarSettings { get; set; }

        #endregion

        #region Settings

        /// <summary>
        /// Load Event Calendar Settings
        /// </summary>
        internal void LoadEventCalendarSettings()
        {
            // Initialize resources
            EventCalendarResources eventCalendarResources = new EventCalendarResources();
            // Resources are loaded before the file is read because the defaults and limits applied
            // below come from them, whether or not the file exists.
            eventCalendarResources.LoadEventCalendarSettings();

            // 間違いのある XML ファイルが生成されているかもしれないので、デシリアライズに失敗しても例外を投げない実装に変更された。
            DeserializeMethod();

            // Load default value and resources to setting instance
            if (this.EventSettings == null)
            {
                // Reached when there is no file, when it could not be parsed, or when it held no
                // EventSettings element; slider position and sorting then start from the resource
                // defaults.
                this.EventSettings = new EventSettings();
                this.EventSettings.SliderPosition = eventCalendarResources.EventResources.DefaultSliderPosition;
                this.EventSettings.SortType = eventCalendarResources.EventResources.DefaultSortType;
                this.EventSettings.SortOrder = eventCalendarResources.EventResources.DefaultSortOrder;
            }

            // Each section is checked on its own, so a file holding only one section keeps it and
            // gets defaults for the other. Calendar sorting also takes the event resources'
            // defaults.
            if (this.CalendarSettings == null)
            {
                this.CalendarSettings = new CalendarSettings();
                this.CalendarSettings.EventBarVisibility = eventCalendarResources.CalendarResources.DefaultEventBarVisibility;
                this.CalendarSettings.SortType = eventCalendarResources.EventResources.DefaultSortType;
                this.CalendarSettings.SortOrder = eventCalendarResources.EventResources.DefaultSortOrder;
            }

            // Copied on every load after deserialization, so any values for these read from the
            // file are replaced and the resources alone decide them.
            this.EventSettings.ThumbnailsImageSize = eventCalendarResources.EventResources.ThumbnailsImageSize;
            this.EventSettings.SliderReduction = eventCalendarResources.EventResources.SliderReduction;
            this.EventSettings.SliderIncrement = eventCalendarResources.EventResources.SliderIncrement;
            this.EventSettings.MaxEventNumberOfCharacters = eventCalendarResources.EventResources.MaxEventNumberOfCharacters;
            this.EventSettings.MinSliderPosition = eventCalendarResources.EventResources.MinSliderPosition;
            this.EventSettings.MaxSliderPosition = eventCalendarResources.EventResources.MaxSliderPosition;
        }

        /// <summary>
        /// Deserialization
        /// </summary>
        private void DeserializeMethod()
        {
            // An unreadable file or malformed XML lands in the empty catch below and leaves both
            // properties unchanged, which on a new instance means null.
            try
            {
                string path = Path.Combine(CalendarConstants.AddOnFolder, settingFileName);
                if (System.IO.File.Exists(path))
                {
                    XmlSerializer serializer = XmlUtilities.GetPrecompiledXmlSerializer<EventCalendarSettings>();

                    using (FileStream stream = File.OpenRead(path))
                    {
                        // The 'as' cast gives null instead of throwing if the root is not an
                        // EventCalendarSettings, and then nothing is copied.
                        EventCalendarSettings settings = serializer.Deserialize(stream) as EventCalendarSettings;

                        if (settings != null)
                        {
                            // Sections are copied as read, null included;
                            // LoadEventCalendarSettings fills nulls afterwards.
                            this.EventSettings = settings.EventSettings;
                            this.CalendarSettings = settings.CalendarSettings;
                        }                        
                    }  
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryExceptionObj)
            {
                throw new VAOutOfMemoryException(outOfMemoryExceptionObj.Message, outOfMemoryExceptionObj);
            }

            // Ignore exception from Deserialize.
            catch (Exception)
            {
            }
        }
        #endregion

        #region Save Settings

        /// <summary>
        /// Save Event Calendar Settings
        /// </summary>
        /// <param name="settings">Setting data to be saved.</param>
        internal static void SaveEventCalendarSettings(EventCalendarSettings settings)
        {
            // A null argument writes nothing, and any failure other than VAException or
            // out-of-memory is swallowed, so the caller gets no sign that the save did not happen.
            try
            {
                string path = Path.Combine(CalendarConstants.AddOnFolder, settingFileName);
                if (settings != null)
                {
                    if (!Directory.Exists(CalendarConstants.AddOnFolder))
                    {
                        Directory.CreateDirectory(CalendarConstants.AddOnFolder);
                    }

                    // The previous file is removed before File.Create writes the new one.
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Delete(path);
                    }

                    XmlSerializer serializer = XmlUtilities.GetPrecompiledXmlSerializer<EventCalendarSettings>();

                    using (FileStream stream = System.IO.File.Create(path))
                    {
                        serializer.Serialize(stream, settings);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryExceptionObj)
            {
                throw new VAOutOfMemoryException(outOfMemoryExceptionObj.Message, outOfMemoryExceptionObj);
            }
            #pragma warning disable //無視CD4205
            catch (Exception)
            {
            }
            #pragma warning restore
        }
        #endregion
    }
}
