/*
 * Immutable pair of a message number and a language name. ToString joins them with an underscore,
 * for example 2_de for message 2 and language de.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal sealed class MessageSpecification
	{
		private int _iWhichMessage;
		private String _stLanguage;

		internal MessageSpecification(int iWhichMessage, String stLanguage)
		{
			_iWhichMessage = iWhichMessage;
			_stLanguage = stLanguage;
		}

		internal int WhichMessage
		{
			get { return _iWhichMessage; }
		}

		internal String Language
		{
			get { return _stLanguage; }
		}

		public override string ToString()
		{
			return string.Format("{0}_{1}", _iWhichMessage, _stLanguage);
		}
	}
}
