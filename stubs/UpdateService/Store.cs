// Stands in for the update web service's database and file store: reads the plain files of the
// data folder (README.md: service.txt, devices.txt, releases.txt, platforms.txt, tables/, files/)
// and keeps what clients send under the records folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UpdateService
{
    /// <summary>One line of devices.txt.</summary>
    public class DeviceRecord
    {
        public string Serial, Family, PartNumber, State, Description;
        public int Platform, SpecialUpdateWaiting;
        public bool Registered { get { return State == "registered"; } }
    }

    /// <summary>One line of releases.txt; Id is its line number, the file id the replies carry.</summary>
    public class Release
    {
        public int Id, Platform, FileType;
        public string Family, Kind, Version, FileName;
    }

    /// <summary>What the service keeps between the calls of one client (its session cookie).</summary>
    public class Session
    {
        public string Family, Serial;
        public string UploadName;
        public ulong UploadSize;
        public MemoryStream Upload, UploadHeader;
    }

    public class Store
    {
        public readonly string DataFolder, RecordsFolder;
        public readonly ConcurrentDictionary<string, Session> Sessions = new ConcurrentDictionary<string, Session>();
        private readonly object mRecordLock = new object();

        public Store(string DataFolder, string RecordsFolder)
        {
            this.DataFolder = Path.GetFullPath(DataFolder);
            this.RecordsFolder = Path.GetFullPath(RecordsFolder);
            Directory.CreateDirectory(this.RecordsFolder);
        }

        #region Data folder

        /// <summary>The '|'-separated fields of each line of a data file; '#' starts a comment.</summary>
        public IEnumerable<string[]> Rows(string Name)
        {
            string path = Path.Combine(DataFolder, Name);
            if (!File.Exists(path))
                yield break;
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Split('#')[0].Trim();
                if (text.Length > 0)
                    yield return text.Split('|').Select(f => f.Trim()).ToArray();
            }
        }

        /// <summary>A value of service.txt ("Name = value" lines), or Default.</summary>
        public string Setting(string Name, string Default = "")
        {
            string path = Path.Combine(DataFolder, "service.txt");
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                int eq = line.IndexOf('=');
                if (!line.TrimStart().StartsWith("#") && eq > 0 && line.Substring(0, eq).Trim() == Name)
                    return line.Substring(eq + 1).Trim();
            }
            return Default;
        }

        public DeviceRecord Device(string Serial)
        {
            string serial = (Serial ?? "").Trim();
            return Rows("devices.txt").Where(r => r[0] == serial).Select(r => new DeviceRecord
            {
                Serial = r[0], Family = r[1].ToUpperInvariant(), PartNumber = r[2], State = r[3].ToLowerInvariant(),
                Platform = ToInt(r, 4), SpecialUpdateWaiting = ToInt(r, 5), Description = r.Length > 6 ? r[6] : "",
            }).FirstOrDefault();
        }

        /// <summary>The releases of a family for a platform (rows with platform * or 0 fit every platform).</summary>
        public List<Release> Releases(string Family, int Platform)
        {
            List<Release> list = new List<Release>();
            int id = 0;
            foreach (string[] r in Rows("releases.txt"))
            {
                id++;
                if (!r[0].Equals(Family, StringComparison.OrdinalIgnoreCase))
                    continue;
                int platform = (r[1] == "*") ? 0 : ToInt(r, 1);
                if (platform != 0 && platform != Platform)
                    continue;
                list.Add(new Release { Id = id, Family = r[0], Platform = platform, Kind = r[2].ToLowerInvariant(), Version = r[3], FileType = ToInt(r, 4), FileName = r[5] });
            }
            return list;
        }

        public Release ReleaseById(int Id)
        {
            int id = 0;
            foreach (string[] r in Rows("releases.txt"))
            {
                if (++id == Id)
                    return new Release { Id = id, Family = r[0], Kind = r[2].ToLowerInvariant(), Version = r[3], FileType = ToInt(r, 4), FileName = r[5] };
            }
            return null;
        }

        /// <summary>The newest release of a kind, or null.</summary>
        public static Release Latest(List<Release> Releases, string Kind)
        {
            Release latest = null;
            foreach (Release r in Releases.Where(x => x.Kind == Kind))
            {
                if (latest == null || IsNewer(r.Version, latest.Version))
                    latest = r;
            }
            return latest;
        }

        public byte[] FileBytes(string Name)
        {
            string path = Path.Combine(DataFolder, "files", Name);
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        /// <summary>
        /// A table from a CSV file: the first line names the columns, "Name:int" and "Name:bytes"
        /// (a file of files/) give a type, other columns are strings.
        /// </summary>
        public DataTable Table(string Name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(DataFolder, "tables", Name + ".csv"));
            DataTable table = new DataTable(Path.GetFileName(Name));
            string[] header = lines[0].Split(',');
            foreach (string h in header)
            {
                string[] parts = h.Trim().Split(':');
                Type type = (parts.Length < 2) ? typeof(string) : (parts[1] == "int" ? typeof(int) : typeof(byte[]));
                table.Columns.Add(parts[0], type);
            }
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                string[] fields = line.Split(',');
                DataRow row = table.NewRow();
                for (int i = 0; i < header.Length && i < fields.Length; i++)
                {
                    Type type = table.Columns[i].DataType;
                    string f = fields[i].Trim();
                    row[i] = (type == typeof(int)) ? (object)int.Parse(f, CultureInfo.InvariantCulture) : (type == typeof(byte[]) ? (object)FileBytes(f) : f);
                }
                table.Rows.Add(row);
            }
            return table;
        }

        #endregion

        #region Records folder

        /// <summary>Adds a line, stamped with the time, to a text file of the records folder.</summary>
        public void Record(string Name, string Line)
        {
            lock (mRecordLock)
            {
                File.AppendAllText(Path.Combine(RecordsFolder, Name), DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + "\t" + Line + Environment.NewLine);
            }
        }

        /// <summary>Writes a file under the records folder (sub-folders made as needed); returns its path.</summary>
        public string Keep(string RelativePath, byte[] Contents)
        {
            string path = Path.Combine(RecordsFolder, RelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Contents ?? new byte[0]);
            return path;
        }

        #endregion

        /// <summary>
        /// True when Candidate is a later version than Current: numbers compare as numbers, dotted
        /// versions part by part; a device with no version is always behind.
        /// </summary>
        public static bool IsNewer(string Candidate, string Current)
        {
            if (string.IsNullOrEmpty(Current))
                return true;
            ulong a, b;
            Version va, vb;
            if (ulong.TryParse(Candidate, out a) && ulong.TryParse(Current, out b))
                return a > b;
            if (Version.TryParse(Candidate, out va) && Version.TryParse(Current, out vb))
                return va > vb;
            return !string.Equals(Candidate, Current, StringComparison.Ordinal);
        }

        private static int ToInt(string[] Row, int Index)
        {
            int value;
            if (Row.Length > Index && Row[Index].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return Convert.ToInt32(Row[Index].Substring(2), 16);
            return (Row.Length > Index && int.TryParse(Row[Index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) ? value : 0;
        }
    }
}
