/*
 * Signature for a spread being added; the arguments carry the new spread's ID.
 */
namespace PDOUI;

public delegate void SpreadAddedEventHandler(object sender, SpreadCollectionEventArgs e);
