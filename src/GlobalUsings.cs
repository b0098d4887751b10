// Translator and TextTranslator are used unqualified in files that do not import their namespace.
global using GarviZoTranslator;
