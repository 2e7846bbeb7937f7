#region Directives
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using MimeTec.Applications.CEX.Managers;
#endregion

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A <see cref="ViewModelBase"/> implementation for hosting the help page associated view</summary>
    public sealed class HelpViewModel : ViewModelBase, IViewModelInterface
    {
        #region Fields
        /// <summary>The topic that shows the user log instead of a help text</summary>
        private const string LOG_TOPIC = "log";
        private const string HOME_TOPIC = "intro";
        private Dictionary<string, string> _topics;
        private string _selectedItem = HOME_TOPIC;
        private string _selectedText = string.Empty;
        private string _topicText = string.Empty;
        private RelayCommand _homeCommand;
        #endregion

        #region Properties
        /// <summary>The name of the selected topic</summary>
        public string SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    TopicText = ReadTopic(value);
                    this.RaisePropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>The header of the selected topic</summary>
        public string SelectedText
        {
            get { return _selectedText; }
            set
            {
                if (_selectedText != value)
                {
                    _selectedText = value;
                    this.RaisePropertyChanged("SelectedText");
                }
            }
        }

        /// <summary>The text of the selected topic, or the user log for the log topic</summary>
        public string TopicText
        {
            get { return _topicText; }
            private set
            {
                if (_topicText != value)
                {
                    _topicText = value;
                    this.RaisePropertyChanged("TopicText");
                }
            }
        }
        #endregion

        #region IViewModelInterface
        public string Name
        {
            get { return "Help"; }
        }

        void IViewModelInterface.Loaded()
        {
            // read again each time, so the log topic shows the lines written since
            TopicText = ReadTopic(SelectedItem);
        }

        void IViewModelInterface.Reset()
        {
        }
        #endregion

        #region Home Command
        public ICommand HomeCommand
        {
            get { return _homeCommand ?? (_homeCommand = new RelayCommand(param => SelectedItem = HOME_TOPIC, param => true)); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the help topics shipped in Help/Topics.txt: each topic starts with its name in
        /// brackets on a line of its own
        /// </summary>
        private static Dictionary<string, string> LoadTopics()
        {
            Dictionary<string, string> topics = new Dictionary<string, string>();
            string name = null;

            using (StreamReader reader = new StreamReader(typeof(HelpViewModel).Assembly.GetManifestResourceStream("MimeTec.Applications.CEX.Help.Topics.txt")))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        topics[name = line.Trim('[', ']')] = string.Empty;
                    else if (name != null)
                        topics[name] = (topics[name] + "\n" + line).TrimStart('\n');
                }
            }

            return topics;
        }

        private string ReadTopic(string Topic)
        {
            if (Topic == LOG_TOPIC)
                return File.Exists(Logger.LogPath) ? File.ReadAllText(Logger.LogPath) : string.Empty;

            string text;

            return (_topics ?? (_topics = LoadTopics())).TryGetValue(Topic ?? string.Empty, out text) ? text : string.Empty;
        }
        #endregion
    }
}
