// Starts OUT OF CONTROLLER in the example scene and plays it from typed lines, one command a line
// ("down NAME", "up NAME", "wait SECONDS"), until the input ends.
using System;

Scene scene = new Scene(Console.Out);
string line;
// ReadLine gives null once input ends, which ends the play.
while((line = Console.ReadLine()) != null) {
    scene.Command(line);
}
