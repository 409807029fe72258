/*
 * Declares log rotation periods and message severities, the latter with Unknown as zero.
 */
using System.Windows.Forms;

namespace solleDor {
    public enum LogType {
        Daily ,
        Weekly ,
        Monthly ,
        Annually 

    } ;

    public enum MsgType {
        Unknown = 0,
        Information ,
        Warning ,
        Error,
        Success 
    };

}
