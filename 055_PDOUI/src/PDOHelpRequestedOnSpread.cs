/*
 * Signature for help requests from a spread, carrying the help data.
 */
namespace PDOUI;

public delegate void PDOHelpRequestedOnSpread(object sender, HelpDataSend HelpDataSend);
