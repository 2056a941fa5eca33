namespace PanelDefinition;
