// Stand-in for the SceneReference package, which is not to be had here: a scene of the build
// settings' list, by its build index.
public class SceneReference {
    public int BuildIndex { get; set; }
}
