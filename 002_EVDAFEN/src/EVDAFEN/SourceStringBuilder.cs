/*
 * Builds source text on a StringBuilder and writes tab indentation lazily. _pendingIndents holds
 * how many tabs are owed; every append writes them first, and any newline resets the count to the
 * current level. Indent and Unindent move the level and raise or lower the owed count to match.
 * For example, Indent twice and then AppendLine("a") gives two tabs, a and a newline; Unindent and
 * then Append("b") gives one tab and b.
 */
using System;
using System.Text;

namespace EVDAFEN
{
	public class SourceStringBuilder
	{
		private const char INDENT_CHARACTER = '\t';
		
		private StringBuilder _builder = new StringBuilder();
		
		private int _indentLevel;
		
		private int _pendingIndents;
		
		public SourceStringBuilder()
		{
		}

		public SourceStringBuilder Indent()
		{
			++_indentLevel;
			
			if (_pendingIndents < _indentLevel) {
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public SourceStringBuilder Unindent()
		{
			--_indentLevel;
			
			if (_pendingIndents > _indentLevel) {
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		private void AppendPendingIndents()
		{
			// The post-decrement leaves the counter at -1, so later appends on the same line write
			// no further tabs.
			while (_pendingIndents-- > 0) {
				_builder.Append(INDENT_CHARACTER);
			}
		}
		
		public SourceStringBuilder AppendLine()
		{
			AppendPendingIndents();
			
			_builder.AppendLine();
			
			_pendingIndents = _indentLevel;
			
			return this;
		}
		
		public SourceStringBuilder AppendLine(string line)
		{
			AppendPendingIndents();
			
			_builder.AppendLine(line);
			
			_pendingIndents = _indentLevel;
			
			return this;
		}
		
		public SourceStringBuilder Append(string txt)
		{
			AppendPendingIndents();
			
			if (!string.IsNullOrEmpty(txt)) {
				_builder.Append(txt);
				
				if (txt.IndexOf('\n') >= 0) {
					_pendingIndents = _indentLevel;
				}
			}
			
			return this;
		}
		
		public SourceStringBuilder Append(char c)
		{
			AppendPendingIndents();
			
			_builder.Append(c);
			
			if (c == '\n') {
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public SourceStringBuilder Append(int txt)
		{
			// Numbers hold no newline, so the owed count is never reset here.
			AppendPendingIndents();
			_builder.Append(txt);
			return this;
		}
		
		public SourceStringBuilder Append(double txt)
		{
			AppendPendingIndents();
			_builder.Append(txt);
			return this;
		}
		
		public SourceStringBuilder AppendFormat(string txt, params object[] args)
		{
			AppendPendingIndents();
			_builder.AppendFormat(txt, args);
			
			// Only a newline in the format string resets the count; a newline arriving through
			// args does not.
			if (txt.IndexOf('\n') >= 0) {
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public SourceStringBuilder AppendFormat(string txt, object arg0)
		{
			AppendPendingIndents();
			_builder.AppendFormat(txt, arg0);
			
			if (txt.IndexOf('\n') >= 0) {
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public override string ToString()
		{
			return _builder.ToString();
		}
	}
}
