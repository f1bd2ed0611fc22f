// Resolves the name Window, which both App.Pictures and Common declare, to the toolkit window.
global using Window = App.Pictures.Window;
