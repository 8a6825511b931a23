/*
 * Names five column kinds: text, date-time, integer, decimal, BLOB.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;

namespace System.Data.SQLite {
    public enum ColType { Text, DateTime, Integer, Decimal, BLOB }
}
