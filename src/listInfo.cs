/*
 * Holds one list record as plain mutable values: an integer id plus string fields for name, text,
 * source, time, link, type codes, report, answer, final result, video settings and an enabled
 * flag. Nothing is checked or converted. Each property reads or writes its backing field directly,
 * so a value keeps whatever string form the caller gives it, including null. Four constructors
 * fill different subsets of the fields: an empty one, two that differ only in whether a final
 * result is given, and one that leaves out the id.
 */
namespace WELMETIA
{
    public class listInfo
    {
        /// <summary>
        /// Stays 0 unless it is set through Id or by one of the two constructors that take an id.
        /// </summary>
        private int _id;
        /// <summary>
        /// No constructor takes a name, so this is null until the Name property is assigned.
        /// </summary>
        private string _name;
        private string _text;
        private string _imgtype;
        private string _texttype;
        private string _time;
        private string _source;
        private string _link;
        private string _report;
        private string _videoShow;
        /// <summary>
        /// Held as a string rather than a bool; no constructor sets it, so it stays null until
        /// IsEnabled is assigned.
        /// </summary>
        private string _isEnabled;
        private string _rgjcAnswer;
        private string _videoType;
        /// <summary>
        /// Left null by the empty constructor and by the id-taking constructor that has no
        /// finalResult parameter.
        /// </summary>
        private string _finalResult;

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        public string ImgType
        {
            get
            {
                return _imgtype;
            }
            set
            {
                _imgtype = value;
            }
        }
        
        public string TextType
        {
            get
            {
                return _texttype;
            }
            set
            {
                _texttype = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }
        public string Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
            }
        }
        public string Link
        {
            get
            {
                return _link;
            }
            set
            {
                _link = value;
            }
        }
        public string Report
        {
            get
            {
                return _report;
            }
            set
            {
                _report = value;
            }
        }
        public string Rgjc_Answer
        {
            get
            {
                return _rgjcAnswer;
            }
            set
            {
                _rgjcAnswer = value;
            }
        }
        public string VideoType
        {
            get
            {
                return _videoType;
            }
            set
            {
                _videoType = value;
            }
        }
        public string VideoShow
        {
            get
            {
                return _videoShow;
            }
            set
            {
                _videoShow = value;
            }
        }
        public string IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        public string FinalResult
        {
            get
            {
                return _finalResult;
            }
            set
            {
                _finalResult = value;
            }
        }
        /// <summary>
        /// Leaves every string null and the id 0; the caller fills values through the properties
        /// afterwards.
        /// </summary>
        public listInfo() { }
        /// <summary>
        /// Sets every field except name, the enabled flag and the final result. Every parameter
        /// after the id is a string, so two swapped positional arguments, such as link and
        /// texttype, still compile and store their values in each other's fields.
        /// </summary>
        public listInfo(int id, string source, string text, string time,
            string link, string texttype,
            string imgtype, string report, string rgjcAnswer,string videoType, string videoShow)
        {
            this._id = id;
            this._source = source;
            this._time = time;
            this._text = text;
            this._texttype = texttype;
            this._imgtype = imgtype;
            this._link = link;
            this._report = report;
            this._rgjcAnswer = rgjcAnswer;
            this._videoType = videoType;
            this._videoShow = videoShow;
        }
        /// <summary>
        /// Same as the previous constructor, plus finalResult placed between rgjcAnswer and
        /// videoType. With twelve arguments it is the only overload of that count, so the count
        /// alone selects it.
        /// </summary>
        public listInfo(int id, string source, string text, string time,
            string link, string texttype,
            string imgtype, string report, string rgjcAnswer, string finalResult, string videoType, string videoShow)
        {
            this._id = id;
            this._source = source;
            this._time = time;
            this._text = text;
            this._texttype = texttype;
            this._imgtype = imgtype;
            this._link = link;
            this._report = report;
            this._rgjcAnswer = rgjcAnswer;
            this._finalResult = finalResult;
            this._videoType = videoType;
            this._videoShow = videoShow;
        }

        /// <summary>
        /// Takes the same values as the twelve-argument constructor minus the id, so Id stays 0.
        /// Like the first id-taking constructor it has eleven parameters, and overload resolution
        /// separates them only by whether the first argument is an int or a string.
        /// </summary>
        public listInfo(string source, string text, string time,
             string link, string texttype,
             string imgtype, string report, string rgjcAnswer, string finalResult, string videoType, string videoShow)
        {
            this._source = source;
            this._time = time;
            this._text = text;
            this._texttype = texttype;
            this._imgtype = imgtype;
            this._link = link;
            this._report = report;
            this._rgjcAnswer = rgjcAnswer;
            this._finalResult = finalResult;
            this._videoType = videoType;
            this._videoShow = videoShow;
        }
    }

}
