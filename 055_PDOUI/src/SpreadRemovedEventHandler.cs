/*
 * Signature for a spread being removed, using spread collection arguments.
 */
namespace PDOUI;

public delegate void SpreadRemovedEventHandler(object sender, SpreadCollectionEventArgs e);
