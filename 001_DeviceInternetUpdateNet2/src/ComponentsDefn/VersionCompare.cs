using System;
using System.Collections;
using System.Text.RegularExpressions;

using DeviceInternetUpdate_Net2.Properties;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2.ComponentsDefn
{
	/// <summary>
	/// Compares two file versions using _FractionalComponentCompare(N) rule where (N) represents number of fields in Product Version.
	/// </summary>
	internal class VersionCompare : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			// Arguments that are not FileVersionInfo reach the comparison as null.
			return _FractionalComponentCompare(x as FileVersionInfo, y as FileVersionInfo);
		}

        #region MethodsCalledByCompare

        /// <summary>
        /// Compares File & Product fractional version components
        /// </summary>
        /// <param name="obj1">First file versioning information</param>
        /// <param name="obj2">Second file versioning information</param>
        /// <returns>Difference between the compared version components</returns>
        private int _FractionalComponentCompare(object obj1, object obj2)
        {
            // The pattern comes from settings and picks the version text out of each object's
            // string form for the message.
            Regex _VerInfoStrGetter = new Regex(Settings.Default._VerInfoStrGetter);

            int _FileVsnCmp = _FractionDeltaCmpr(obj1, obj2), _ProductVsnCmp = 0;

            // The product comparison runs only when the file components are equal, so a non-zero
            // file result is returned unchanged.
            int _RetVal = (_FileVsnCmp == 0) ?
                            (_ProductVsnCmp = _FractionDeltaCmpr(obj1, obj2, Settings.Default._ProductVersionInfo)) : _FileVsnCmp;

            string _Msg = "Weird File: ";

            // The message box appears only when file components tie and the product comparison
            // differs.
            if (_ProductVsnCmp != 0)
            {
                if (_ProductVsnCmp > 0)
                    _Msg += _VerInfoStrGetter.Match(obj2.ToString()).Value
                         + "\nis a higher version than\n" + _VerInfoStrGetter.Match(obj1.ToString()).Value;
                else
                    _Msg += (_VerInfoStrGetter.Match(obj2.ToString()).Value)
                         + "\nis a lower version than\n" + (_VerInfoStrGetter.Match(obj1.ToString()).Value);

                MessageBox.Show(_Msg);
            }

            return _RetVal;
        }

		/// <summary>
		/// Generic delta comparer useful for File & Product fractional comparison.
		/// </summary>
		/// <param name="obj1">FileVersionInfo object 1.</param>
		/// <param name="obj2">FileVersionInfo object 2.</param>
		/// <param name="_Key">Settings key both objects are read with; without one it is chosen
		/// from the type of the first argument.</param>
		private int _FractionDeltaCmpr(object obj1, object obj2, string _Key = null)
		{
			int _NumOne = 0, _NumTwo = 0;
			if (_Key == null)
				_Key = obj1 is FileVersionInfo ? Settings.Default._FileVersionInfo : Settings.Default._ProductVersionInfo;

			// The field is looked up by reflection under the name of the key's first component,
			// and a null value counts as 0.
			if (obj1.GetType().GetField(((FileVersionInfo)obj1).GetFirstComponent(_Key)).
						GetValue(obj1) != null)
			{
				_NumOne = Convert.ToInt32(obj1.GetType().GetField(((FileVersionInfo)obj1).GetFirstComponent(_Key)).GetValue(obj1));
			}

			if (obj2.GetType().GetField(((FileVersionInfo)obj2).GetFirstComponent(_Key)).GetValue(obj2) != null)
			{
				_NumTwo = Convert.ToInt32(obj2.GetType().GetField(((FileVersionInfo)obj2).GetFirstComponent(_Key)).GetValue(obj2));
			}

			// The sign gives the order. For example, 5 and 3 give 2, so the first object sorts
			// after the second.
			return _NumOne - _NumTwo;
		}

        #endregion

    }
}
